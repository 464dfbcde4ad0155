using UnityEngine;

/// <summary>
/// Receives the touches that hit no widget (UICamera.fallThrough) and turns a swipe into one
/// gesture: GestureVertical(true) is up, GestureHorizontal(true) is right.
/// </summary>
public class TouchBackground : MonoBehaviour {
	static TouchBackground instance;

	public GenericCallback<bool> GestureVertical;
	public GenericCallback<bool> GestureHorizontal;

	Vector2 stroke;
	bool fired;

	void Awake(){
		instance = this;
		GetFallThrough();
	}

	// Routes unhandled touches back here, e.g. after a battle took them.
	public static void GetFallThrough(){
		UICamera.fallThrough = instance != null ? instance.gameObject : null;
	}

	void OnPress(bool pressed){
		if(pressed){
			stroke = Vector2.zero;
			fired = false;
		}
	}

	// A stroke longer than a tenth of the screen fires once per press, along its longer axis.
	void OnDrag(Vector2 delta){
		if(fired)
			return;
		stroke += delta;
		if(stroke.x * stroke.x < stroke.y * stroke.y){
			if(stroke.y * stroke.y > 0.01f * Screen.height * Screen.height){
				fired = true;
				if(GestureVertical != null)
					GestureVertical(stroke.y > 0f);
			}
		}
		else if(stroke.x * stroke.x > 0.01f * Screen.width * Screen.width){
			fired = true;
			if(GestureHorizontal != null)
				GestureHorizontal(stroke.x > 0f);
		}
	}
}
