// Stand-in for NGUI's UICamera (touch routing), UITooltip and NGUIText: the host's taps and swipes arrive here.
using System.Text.RegularExpressions;
using UnityEngine;

public static class UICamera {
	// Receives the touches that hit no tappable object.
	public static GameObject fallThrough;
	public static Vector2 lastTouchPosition;

	static UICamera () {
		EngineHost.OnReset += () => { fallThrough = null; lastTouchPosition = Vector2.zero; };
	}

	/// <summary>Host input: a tap on go, or on fallThrough when go is null. Returns false when go cannot be tapped.</summary>
	public static bool Tap (GameObject go) {
		GameObject target = Press(go);
		if (target == null) return false;
		Send(target, "OnPress", false);
		Send(target, "OnClick", null);
		return true;
	}

	/// <summary>Host input: press, a drag of delta (screen pixels) over four frames, release; no click.</summary>
	public static bool Swipe (GameObject go, Vector2 delta) {
		GameObject target = Press(go);
		if (target == null) return false;
		EngineHost.Step();
		for (int i = 0; i < 4; i++) {
			lastTouchPosition += delta * 0.25f;
			Send(target, "OnDrag", delta * 0.25f);
			EngineHost.Step();
		}
		Send(target, "OnPress", false);
		return true;
	}

	/// <summary>Whether go is seen: NGUI multiplies a widget's alpha by its parents', and its raycast passes over what is not seen.</summary>
	public static bool IsVisible (GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			UIWidget w = t.GetComponent<UIWidget>();
			if (w != null && w.alpha <= 0) return false;
		}
		return true;
	}

	// A touch reaches an active, seen object with an enabled collider, as NGUI's raycast would, and presses it at the screen's centre.
	static GameObject Press (GameObject go) {
		Collider c = go == null ? null : go.GetComponent<Collider>();
		GameObject target = go == null ? fallThrough : go.activeInHierarchy && c != null && c.enabled && IsVisible(go) ? go : null;
		if (target == null) return null;
		lastTouchPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		// A new touch ends the tooltip that an earlier one brought up.
		UITooltip.Hide();
		Send(target, "OnPress", true);
		return target;
	}

	static void Send (GameObject target, string message, object arg) {
		if (target != null) target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}

public static class UITooltip {
	// The text on show, null when hidden.
	public static string shownText;

	static UITooltip () {
		EngineHost.OnReset += () => shownText = null;
	}

	public static void Show (string text) { shownText = text; }
	public static void ShowText (string text) { shownText = text; }
	public static void Hide () { shownText = null; }
}

public static class NGUIText {
	static readonly Regex symbols = new Regex(@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	/// <summary>Removes NGUI markup such as [FF0000], [-], [b] and [url=...].</summary>
	public static string StripSymbols (string text) {
		return symbols.Replace(text, "");
	}
}
