using UnityEngine;

/// <summary>The scene builders' parts (start program and tests), made as Unity's scene loader would make them.</summary>
public static class SceneKit {
	/// <summary>An inactive root: its parts' Awake and OnEnable wait for SetActive(true).</summary>
	public static GameObject Root (string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static GameObject Obj (string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static UILabel Label (string name, GameObject parent, string text = null) {
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		if (text != null) label.text = text;
		return label;
	}

	/// <summary>A part under parent, at its position, with the script T added (or, for Transform, the bare object's).</summary>
	public static T Part<T> (Transform parent, string name, bool active = true) where T : Component {
		GameObject go = Obj(name, parent.gameObject, active);
		go.transform.localPosition = Vector3.zero;
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	/// <summary>A tappable sprite with a collider and, when text is given, a label.</summary>
	public static GameObject Button (string name, GameObject parent, string text = null) {
		GameObject go = Obj(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		if (text != null) Label("Label", go, text);
		return go;
	}

	/// <summary>A tap on the button calls target's method; returns the button.</summary>
	public static GameObject Click (GameObject button, MonoBehaviour target, string method) {
		ClickEvent click = button.AddComponent<ClickEvent>();
		click.target = target;
		click.method = method;
		return button;
	}
}

/// <summary>Stands in for an NGUI button's On Click list set in the inspector: a tap calls a public method of a script.</summary>
public class ClickEvent : MonoBehaviour {
	public MonoBehaviour target;
	public string method;

	void OnClick () {
		target.SendMessage(method);
	}
}

/// <summary>Stands in for NGUI's UIButtonActivate: a tap sets target active (state) or not.</summary>
public class UIButtonActivate : MonoBehaviour {
	public GameObject target;
	public bool state = true;

	void OnClick () {
		if (target != null) target.SetActive(state);
	}
}
