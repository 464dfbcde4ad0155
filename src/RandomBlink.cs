/*
 * Whenever enabled, fires the animator's blink trigger forever, waiting a random 5 to 10 seconds
 * before each blink.
 */
using UnityEngine;
using System.Collections;

public class RandomBlink : MonoBehaviour {
	public Animator anim;
	void OnEnable () {
		StartCoroutine(blinking());
	}
	IEnumerator blinking()
	{
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(5f, 10f));
            anim.SetTrigger("blink");
        }
	}
}
