using System.Collections.Generic;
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

	// The farm's draggables that others may not be dropped on, and the sorting layer of a held one.
	static List<Draggable> nonStackables = new List<Draggable>();
	public static int TopLayer = 1;
	// Closer than this, two objects overlap.
	const float Spacing = 1f;

	public static void AddNonStackable(Draggable d){
		nonStackables.Add(d);
	}

	public static void RemoveNonStackable(Draggable d){
		nonStackables.Remove(d);
	}

	// Stackable objects may lie anywhere.
	public static Vector3 ClosestMovableCanStack(Draggable d, Vector3 pos, float radius, bool spawning){
		return pos;
	}

	/// <summary>
	/// pos if no other non-stackable object lies there, else the first of tries random points within
	/// radius that is free; pos when none is.
	/// </summary>
	public static Vector3 ClosestMovableNonStack(Draggable d, Vector3 pos, float radius, int tries, bool spawning){
		Vector3 p = pos;
		for(int i = 0; i <= tries; i++){
			if(IsFree(d, p))
				return p;
			Vector2 r = Random.insideUnitCircle * radius;
			p = new Vector3(pos.x + r.x, pos.y + r.y, pos.z);
		}
		return pos;
	}

	static bool IsFree(Draggable d, Vector3 p){
		foreach(Draggable other in nonStackables){
			if(other == null || other == d)
				continue;
			Vector3 o = other.transform.position;
			if((o.x - p.x) * (o.x - p.x) + (o.y - p.y) * (o.y - p.y) < Spacing * Spacing)
				return false;
		}
		return true;
	}

	// Where the touch is in the world, at depth z.
	public static Vector3 WorldPoint(float z){
		Camera cam = Camera.main;
		return cam.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, z - cam.transform.position.z));
	}
}
