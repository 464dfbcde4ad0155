/*
 * Waits delay seconds, then loads scene additively. Destroys itself once loading ends and at least
 * delay2 seconds have passed since loading began.
 */
using UnityEngine;
using System.Collections;

public class AutoLoadScene : MonoBehaviour {
	public int scene;
	
	float endTime;
	public float delay = 1.5f, delay2 = 1.5f;
	
	void Start(){
		StartCoroutine(load());
	}
	IEnumerator load(){
		yield return new WaitForSeconds(delay);
		endTime = Time.time + delay2;
		yield return Application.LoadLevelAdditiveAsync(scene);
		while(Time.time < endTime) yield return null;
		Destroy(gameObject);
	}
}
