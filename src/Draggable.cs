/*
 * Makes a sprite object draggable by touch. While it is pressed its sprites move to the top
 * sorting layer, and Update eases it toward the touch point. On release it snaps to a spot chosen
 * by TouchBackground. Out-of-bound signals are deferred to the next Update and then raised to the
 * listeners.
 */
using UnityEngine;

public class Draggable : MBehaviour {

	public SpriteRenderer[] sprites = new SpriteRenderer[0];
	
	public UnityEngine.Collider collider;
	
	public float MaxSpeed = 1;

	public float Rebounce = 3f;
	
	public bool isDragged {
		get {
			return pickedUp;
		}
	}
	
	public void InitLayer(int layer){
		foreach(SpriteRenderer r in sprites){
			r.sortingLayerID = layer;
		}
	}
	
	Vector3 destination;
	
	bool dragged, pickedUp;
	
	public bool NonStackable, CanDropOnNonStackable;
	int oriLayer;
	/// <summary>
	/// oriLayer is recorded only for stackable items, so non-stackable ones keep the top layer
	/// after release.
	/// </summary>
	void Awake(){
		if(!NonStackable)
			if(sprites.Length > 0)
				oriLayer = sprites[0].sortingLayerID;
	}
	
	// Use this for initialization
	void Start () {
		// Non-stackable items register with TouchBackground here and unregister in OnDestroy.
		if(NonStackable)
			TouchBackground.AddNonStackable(this);
	}
	
	bool OoBoundTriggered;
	GenericTrigger trigger;
	// Update is called once per frame
	void Update () {
		if(dragged){
			// Moves at most MaxSpeed * deltaTime per frame. With MaxSpeed 1 at 60 fps that is
			// about 0.017 units.
			transform.position += Vector3.ClampMagnitude(destination - transform.position, MaxSpeed * Time.deltaTime);
		}
		
		if(OoBoundTriggered){
			// The flag is cleared before the listeners run, so one signal fires them once.
			OoBoundTriggered = false;
			if(trigger != null)
				trigger();
		}
	}
	
	public void AddListener(GenericTrigger listener){
		trigger += listener;
	}
	
	public void RemoveListener(GenericTrigger listener){
		trigger -= listener;
	}
	
	void OnPress(bool pressed){
		if(!pressed){
			dragged = false;
			pickedUp = false;
			if(!NonStackable)
				foreach(SpriteRenderer r in sprites){
					r.sortingLayerID = oriLayer;
				}
			// Rebounce is passed as the search distance for the drop spot. The snapped position
			// keeps the current z.
			Vector3 newPos = CanDropOnNonStackable ?
				TouchBackground.ClosestMovableCanStack(this, transform.position, Rebounce, false) :
				TouchBackground.ClosestMovableNonStack(this, transform.position, Rebounce, 8, false);
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}else{
			pickedUp = true;
			foreach(SpriteRenderer r in sprites){
				r.sortingLayerID = TouchBackground.TopLayer;
			}
		}
	}
	
	void OnDrag(Vector2 delta){
		// The destination is the touch point projected at this object's own depth.
		destination = TouchBackground.WorldPoint(transform.position.z);
		dragged = true;
	}
	
	public void OutOfBoundTrigger(){
		OoBoundTriggered = true;
	}
	
	void OnDestroy(){
		if(NonStackable)
			TouchBackground.RemoveNonStackable(this);
	}
}
