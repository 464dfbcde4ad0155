using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Small widget animations (blink, fade) and sprite setup. The animations run as coroutines on
/// one hidden object; a new animation on a widget replaces the one it was playing.
/// </summary>
public static class NguiUtil {
	static MonoBehaviour runner;
	static Dictionary<UIWidget, int> versions = new Dictionary<UIWidget, int>();

	// Shows and hides the widget `times` times over duration, leaving it shown.
	public static void Blink(UIWidget widget, float duration, int times){
		Run(Animate(widget, Begin(widget), duration, t => (int)(t * times * 2f) % 2 == 0 ? 1f : 0f));
	}

	public static void FadeIn(UIWidget widget, float duration){
		Run(Animate(widget, Begin(widget), duration, t => t));
	}

	public static void FadeOut(UIWidget widget, float duration){
		float from = widget.alpha;
		Run(Animate(widget, Begin(widget), duration, t => from * (1f - t)));
	}

	public static void SetSprite(UISprite sprite, SpriteInfo info){
		sprite.spriteName = info.name;
		sprite.width = info.w;
		sprite.height = info.h;
	}

	static int Begin(UIWidget widget){
		int v;
		versions.TryGetValue(widget, out v);
		versions[widget] = ++v;
		return v;
	}

	static void Run(IEnumerator routine){
		if(runner == null)
			runner = new GameObject("NguiUtil").AddComponent<Runner>();
		runner.StartCoroutine(routine);
	}

	// Sets alpha = curve(t) for t from 0 to 1, and stops early if the widget is gone or another
	// animation took it over.
	static IEnumerator Animate(UIWidget widget, int version, float duration, System.Func<float, float> curve){
		float elapsed = 0f;
		while(widget != null && versions[widget] == version){
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			widget.alpha = curve(t);
			if(t >= 1f)
				yield break;
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	class Runner : MonoBehaviour {}
}
