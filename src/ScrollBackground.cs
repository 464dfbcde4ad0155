/*
 * Scrolls a vertically tiled battle background using four map tiles: three stacked in view and one
 * spare parked aside. The next maps and an optional effects prefab are preloaded as inactive
 * objects. They are swapped in either at once (MoveScroll) or under a fog fade (ChangeBackground).
 * Callers run ReadyBackground, wait for BackgroundIsReady, then call SetBackground. Update reports
 * the total distance scrolled through distanceCallBack.
 */
using UnityEngine;
using System.Collections;

public class ScrollBackground : MBehaviour
{
	private static ScrollBackground _instance;
	/// <summary>
	/// Slots 0 to 2 scroll; slot 3 is a spare parked at x = 50.
	/// </summary>
	private Transform[] backgrounds = new Transform[4];
	/// <summary>
	/// Preloaded, inactive tiles waiting for the next swap; a swap moves them into backgrounds.
	/// </summary>
	private Transform[] AsyncBack = new Transform[4];
	public float scrollSpeed;
	public float speedModifier;
	public float mapSize = 20;
	public SpriteRenderer Fog_SR;
	public Transform Level_FX;
	public ParticleSystem transitParticles;
	private GameObject gfxGO;
	private GameObject AsyncGfxGO;
	private bool inited = false;
	public GenericCallback<float> distanceCallBack;
	private float totalMovement=0;
	
	void Awake()
	{
		_instance=this;
	}
	
	public static ScrollBackground instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Update()
	{
		if(!inited)
			return;
		
		float mov = Time.deltaTime*(scrollSpeed+speedModifier);
		totalMovement+= mov;
		
		if(distanceCallBack != null)
			distanceCallBack(totalMovement);
		
		// Only the three stacked tiles move. A tile that falls below -1.5 × mapSize is lifted by
		// 2.98 × mapSize. With mapSize 20, a tile at -30.1 goes to 29.5, above the other two. Half
		// the time it first trades places with the spare, which takes its position, so the map
		// sequence varies.
		for(int i=0; i<3; i++)
		{
			backgrounds[i].localPosition -= Vector3.up*mov;
			if(backgrounds[i].localPosition.y < -1.5f*mapSize)
			{
				if(Random.value >.5f)
				{
					backgrounds[3].localPosition = backgrounds[i].localPosition;
					backgrounds[i].localPosition = Vector3.right*50;
					Transform tmp =  backgrounds[i];
					backgrounds[i] = backgrounds[3];
					backgrounds[3] = tmp;
				}
				
				backgrounds[i].localPosition += Vector3.up*mapSize*2.98f;
			}
		}
	}
	
	public void Dispose()
	{
		// Stops scrolling and resets the distance reported through distanceCallBack.
		inited = false;
		totalMovement = 0;
		foreach(Transform t in backgrounds)
		{
			if(t != null)
				Destroy(t.gameObject);
		}
		
		if(gfxGO != null)
			Destroy(gfxGO);
	}
	
	public void SetSpeed(float speed)
	{
		scrollSpeed=speed;
	}
	
	public void SetFog(float density, Color color)
	{
		Fog_SR.color = new Color(color.r,color.g,color.b,density);
	}
	
	private void FogHide()
	{
		Fog_SR.color = new Color(0,0,0,0);
	}
	
	public void ReadyBackground(string gfx, params string[] mapNames)
	{
		// An empty list does nothing and leaves isReady unchanged.
		if(mapNames.Length < 1)
			return;

		isReady = false;
		StartCoroutine(AsyncBackground(gfx, mapNames));
	}
	
	private IEnumerator AsyncBackground(string gfx, params string[] mapNames)
	{
		// Four slots: names past the fourth are not loaded.
		for (int i = 0; i < mapNames.Length && i < AsyncBack.Length; i++)
		{
			ResourceRequest _Request = Resources.LoadAsync("Map/"+mapNames[i]);
			yield return _Request;
			GameObject _newGo  = Instantiate (_Request.asset) as GameObject;
			_newGo.SetActive(false);
			AsyncBack[i] = _newGo.transform;
		}
		
		// With fewer than four names, the remaining slots get random picks from the list. For
		// example, two names fill slots 2 and 3 each with one of those two maps.
		for (int i = mapNames.Length; i < AsyncBack.Length; i++)
		{
			ResourceRequest _Request = Resources.LoadAsync("Map/"+mapNames[Random.Range(0,mapNames.Length)]);
			yield return _Request;
			GameObject _newGo  = Instantiate (_Request.asset) as GameObject;
			_newGo.SetActive(false);
			AsyncBack[i] = _newGo.transform;
		}
		
		// A null gfx readies no graphics, not the current ones again.
		AsyncGfxGO = null;
		if(gfx != null)
		{
			ResourceRequest _Request = Resources.LoadAsync("MapGFX/"+gfx);
			yield return _Request;
			AsyncGfxGO  = Instantiate (_Request.asset, Level_FX.position, Level_FX.rotation) as GameObject;
			AsyncGfxGO.SetActive(false);
		}

		isReady = true;
	}
	
	/// <summary>
	/// The first call lays tiles out immediately; once scrolling has started, the swap runs as an
	/// animated transition.
	/// </summary>
	public void SetBackground(float density, Color color)
	{
		if(inited)
			StartCoroutine(ChangeBackground(density,color));
		else
			MoveScroll(density,color);
	}
	
	/// <summary>
	/// The sequence restarts the transit particles, waits 4 s, then fades the fog to opaque white
	/// over about 1.7 s (rate 0.6 per second). It swaps the tiles while covered, fades to the
	/// requested fog, swaps the effects, and turns the particles off 4 s later. All four AsyncBack
	/// slots must already be filled by ReadyBackground.
	/// </summary>
	private IEnumerator ChangeBackground(float density, Color color)
	{
		if(!inited)
			yield break;

		transitParticles.Clear();
		transitParticles.gameObject.SetActive(false);
		// The particles stay inactive for one frame so that re-enabling them starts the emission
		// afresh.
		yield return null;
		
		transitParticles.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(4f);
		
		Color c = Fog_SR.color;
		for(float timer=0; timer<=1; timer+=Time.deltaTime*.6f)
		{
			Fog_SR.color = Color.Lerp(c,new Color(1,1,1,1),timer);
			yield return null;
		}
		
		for(int i=0; i<backgrounds.Length; i++)
		{
			AsyncBack[i].parent = transform;
			// Each new tile takes the position of the tile it replaces, so scrolling continues
			// without a jump.
			AsyncBack[i].localPosition = backgrounds[i].localPosition;
			Destroy(backgrounds[i].gameObject);
			backgrounds[i] = AsyncBack[i];
			backgrounds[i].gameObject.SetActive(true);
		}
		
		yield return null;
		
		inited = true;
		
		for(float timer=0; timer<=1; timer+=Time.deltaTime*.6f)
		{
			Fog_SR.color = Color.Lerp(new Color(1,1,1,1),new Color(color.r,color.g,color.b,density),timer);
			yield return null;
		}
		
		SetFog(density,color);
		if(gfxGO != null)
			Destroy(gfxGO);
		
		gfxGO = AsyncGfxGO;
		if(gfxGO != null)
			gfxGO.SetActive(true);
		
		yield return new WaitForSeconds(4f);
		
		transitParticles.gameObject.SetActive(false);
	}
	
	public void MoveScroll(float density, Color color)
	{
		for(int i=0; i<backgrounds.Length; i++)
		{
			if(backgrounds[i] != null)
				Destroy(backgrounds[i].gameObject);
			
			backgrounds[i] = AsyncBack[i];
			backgrounds[i].parent = transform;
			backgrounds[i].gameObject.SetActive(true);
		}

		// The initial stack is spaced 0.99 × mapSize apart: -10, 9.8 and 29.6 for mapSize 20.
		backgrounds[0].localPosition = Vector3.up * -.5f * mapSize;
		backgrounds[1].localPosition = Vector3.up * .49f * mapSize;
		backgrounds[2].localPosition = Vector3.up * 1.48f * mapSize;
		backgrounds[3].localPosition = Vector3.right * 50;
		SetFog(density,color);
		
		if(gfxGO != null)
			Destroy(gfxGO);
		
		gfxGO = AsyncGfxGO;
		if(gfxGO != null)
			gfxGO.SetActive(true);
		
		inited = true;
	}
	
	/// <summary>
	/// Set to false by ReadyBackground and back to true only when AsyncBackground has loaded
	/// everything.
	/// </summary>
	private bool isReady = false;
	public bool BackgroundIsReady()
	{
		return isReady;
	}
}
