using UnityEngine;

/// <summary>
/// The tweens a TextEffect plays: each moves one property of the label from a start to an end
/// value over its own time.
/// </summary>
public class TextEffectPackage {
	public TextTween[] tweens;

	public TextEffectPackage(params TextTween[] tweens){
		this.tweens = tweens;
	}

	// Sets the label at elapsed seconds; false once every tween has finished.
	public bool Apply(UILabel label, Vector3 screenPos, float elapsed){
		bool running = false;
		for(int i = 0; i < tweens.Length; i++){
			float t = tweens[i].time > 0f ? Mathf.Clamp01(elapsed / tweens[i].time) : 1f;
			tweens[i].Set(label, screenPos, t);
			running |= t < 1f;
		}
		return running;
	}
}

public abstract class TextTween {
	public float time;

	protected TextTween(float time){
		this.time = time;
	}

	public abstract void Set(UILabel label, Vector3 screenPos, float t);
}

public class TextColorTween : TextTween {
	public Color from, to;

	public TextColorTween(Color from, Color to, float time) : base(time){
		this.from = from;
		this.to = to;
	}

	public override void Set(UILabel label, Vector3 screenPos, float t){
		label.color = Color.Lerp(from, to, t);
	}
}

public class TextScaleTween : TextTween {
	public float from, to;

	public TextScaleTween(float from, float to, float time) : base(time){
		this.from = from;
		this.to = to;
	}

	public override void Set(UILabel label, Vector3 screenPos, float t){
		label.transform.localScale = Vector3.one * Mathf.Lerp(from, to, t);
	}
}

// Moves the label by an offset from its screen position.
public class TextPositionTween : TextTween {
	public Vector3 from, to;

	public TextPositionTween(Vector3 from, Vector3 to, float time) : base(time){
		this.from = from;
		this.to = to;
	}

	public override void Set(UILabel label, Vector3 screenPos, float t){
		label.transform.position = screenPos + Vector3.Lerp(from, to, t);
	}
}
