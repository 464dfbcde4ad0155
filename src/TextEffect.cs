using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A floating label: it plays its intro tweens, holds, plays its outro tweens and is destroyed.
/// Queued effects play one after another; the others start at once.
/// </summary>
public class TextEffect : MonoBehaviour {
	static List<TextEffect> effects = new List<TextEffect>();
	static Queue<TextEffect> queue = new Queue<TextEffect>();
	static TextEffect playing;

	UILabel label;
	Vector3 screenPos;
	TextEffectPackage intro, outro;
	float hold;

	public static void PlayAndForget(string text, int size, Vector3 screenPos, TextEffectPackage intro, float hold, TextEffectPackage outro){
		Create(text, size, screenPos, intro, hold, outro).gameObject.SetActive(true);
	}

	public static void PlayOnQueueAndForget(string text, int size, Vector3 screenPos, TextEffectPackage intro, float hold, TextEffectPackage outro){
		queue.Enqueue(Create(text, size, screenPos, intro, hold, outro));
		if(playing == null)
			PlayNext();
	}

	// A short queued message; callers pass text that is already localised.
	public static void Notice(string text){
		PlayOnQueueAndForget(text, 60, new Vector3(0.5f * Screen.width, 0.7f * Screen.height),
			new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), Color.white, 0.5f),
			                      new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 0.5f)),
			2f, new TextEffectPackage(new TextColorTween(Color.white, new Color(1f, 1f, 1f, 0f), 0.5f)));
	}

	// Drops the queue and removes every effect on show.
	public static void Release(){
		foreach(TextEffect e in effects)
			if(e != null)
				Destroy(e.gameObject);
		effects.Clear();
		queue.Clear();
		playing = null;
	}

	static TextEffect Create(string text, int size, Vector3 screenPos, TextEffectPackage intro, float hold, TextEffectPackage outro){
		GameObject go = new GameObject("TextEffect");
		go.SetActive(false);
		go.transform.position = screenPos;
		TextEffect e = go.AddComponent<TextEffect>();
		e.label = go.AddComponent<UILabel>();
		e.label.text = text;
		e.label.height = size;
		e.screenPos = screenPos;
		e.intro = intro;
		e.hold = hold;
		e.outro = outro;
		effects.Add(e);
		return e;
	}

	// Queued effects destroyed by a level load are skipped.
	static void PlayNext(){
		playing = null;
		while(queue.Count > 0 && playing == null)
			playing = queue.Dequeue();
		if(playing != null)
			playing.gameObject.SetActive(true);
	}

	void Start(){
		StartCoroutine(Play());
	}

	IEnumerator Play(){
		yield return Run(intro);
		yield return new WaitForSeconds(hold);
		yield return Run(outro);
		effects.Remove(this);
		Destroy(gameObject);
		if(playing == this)
			PlayNext();
	}

	IEnumerator Run(TextEffectPackage package){
		float elapsed = 0f;
		while(package.Apply(label, screenPos, elapsed)){
			yield return null;
			elapsed += Time.deltaTime;
		}
	}
}
