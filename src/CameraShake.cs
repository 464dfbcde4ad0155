/*
 * Plays short camera shakes and vertical earthquakes as coroutines on one static instance. Each
 * frame it offsets this transform's local position, and for shakes its rotation, from a curve.
 * When the coroutine ends it resets both to zero.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MBehaviour {
	public static CameraShake camShake;
	public AnimationCurve shakeC = new AnimationCurve(new Keyframe[] {
		new Keyframe(0.0f,0.5f),
		new Keyframe(0.33f,1),
		new Keyframe(0.66f,0),
		new Keyframe(1f,0.5f)
	});
	public AnimationCurve equakeC = new AnimationCurve(new Keyframe[] {
		new Keyframe(0.0f,0.5f),
		new Keyframe(0.33f,1),
		new Keyframe(0.66f,0),
		new Keyframe(1f,0.5f)
	});
	int lastShakeFrame;
	
	void Start(){
		camShake = this;
	}
	
	/// <summary>
	/// Moves only along Y with no rotation. camShake exists only between Start and OnDestroy, so
	/// these static calls need a live instance.
	/// </summary>
	public static void earthquake(float duration){
		camShake.StartCoroutine(camShake.shakeIt(new Vector3(0,1,0),Vector3.zero, duration, true));
	}
	
	public static void shake(Vector3 pos, Vector3 rot){
		camShake.StartCoroutine(camShake.shakeIt(pos, rot, 0.6f));
	}
	
	public IEnumerator shakeIt(Vector3 posForce, Vector3 rotForce, float duration, bool earthquake = false){
		float t = Time.deltaTime;
		while(t <= duration){
			// If another shake already wrote this frame, this one adds its offset instead of
			// overwriting, so overlapping shakes stack. Rotation is always overwritten.
			if(Time.frameCount == lastShakeFrame)
				transform.localPosition += posForce * (earthquake ? (equakeC.Evaluate((t < 0.25f || duration - t < 0.25f) ? t % 1f : (t-0.25f) % 0.5f)-0.5f)*5 : (shakeC.Evaluate(t/duration)-0.5f)*8);
			else
				transform.localPosition = posForce * (earthquake ? (equakeC.Evaluate((t < 0.25f || duration - t < 0.25f) ? t % 1f : (t-0.25f) % 0.5f)-0.5f)*5 : (shakeC.Evaluate(t/duration)-0.5f)*8);
			
			if(!earthquake)
				transform.localRotation = Quaternion.Euler((shakeC.Evaluate(t/duration)-0.5f)*rotForce);
			
			lastShakeFrame = Time.frameCount;
			
			t += Time.deltaTime;
			yield return null;
		}
		
		// Snaps back to the local origin, which assumes the camera rests at zero under its parent.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(0,0,0);
	}
	
	void OnDestroy(){camShake = null;}
}
