// Stand-in for NGUI's input field, slider, scroll bar, button and text list: values only, no drawing; a slider follows a drag.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour {
	public UILabel label;
	public bool isSelected;
	string mValue = "";

	// As in NGUI, the label shows what was typed.
	public string value {
		get { return mValue; }
		set {
			mValue = value;
			if (label != null) label.text = value;
		}
	}
}

public class UISlider : MonoBehaviour {
	public float value;

	// A drag along the bar moves its thumb: the bar is 200 px long, from 0 on the left to 1 on the right.
	void OnDrag (Vector2 delta) {
		value = Mathf.Clamp01(value + delta.x / 200f);
	}
}

public class UIScrollBar : UISlider {
}

// Nothing is drawn, so a button's look is not kept.
public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Disabled }

	public void SetState (State state, bool instant) { }
}

public class UIButton : UIButtonColor {
}

public class UITextList : MonoBehaviour {
	public UILabel textLabel;
	public List<string> paragraphs = new List<string>();

	public void Clear () {
		paragraphs.Clear();
		Rebuild();
	}

	public void Add (string text) {
		paragraphs.Add(text);
		Rebuild();
	}

	void Rebuild () {
		if (textLabel != null) textLabel.text = string.Join("\n", paragraphs);
	}
}
