/*
 * stop is true only while a camera can see this renderer.
 */
using UnityEngine;

public class DoorStopper : MonoBehaviour {
	public bool stop;
	void OnBecameInvisible(){
		stop = false;
	}
	void OnBecameVisible(){
		stop = true;
	}
}
