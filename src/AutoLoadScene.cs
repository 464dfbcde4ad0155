using UnityEngine;
using System.Collections;

/// <summary>
/// After a delay, loads a scene additively, waits out a minimum time, then removes itself.
/// </summary>
public class AutoLoadScene : MonoBehaviour {
	public int scene;
	
	float startTime;
	public float delay = 1.5f, delay2 = 1.5f;
	
	void Start(){
		StartCoroutine(load());
	}
	IEnumerator load(){
		yield return new WaitForSeconds(delay);
		// The deadline is measured from the start of the load, so delay2 also covers the load
		// time.
		startTime = Time.time + delay2;
		AsyncOperation lvl = Application.LoadLevelAdditiveAsync(scene);
		yield return lvl;
		while(Time.time < startTime) yield return null;
		Destroy(gameObject);
	}
}
