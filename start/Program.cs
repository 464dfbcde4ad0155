using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: builds a game's first scene, runs the engine loop on the commands read from standard input (tap NAME,
/// type NAME TEXT, swipe NAME DX DY, back, answer yes|no, network off|on, focus off|on, wait SECONDS, quit) and prints, after each, the labels on screen,
/// the native dialog's title or the tooltip when one is up, and the tappable objects.
/// </summary>
public static class Program {
	static int Main (string[] args) {
		Action build = null;
		if (args.Length > 0 && args[0] == "shooter") build = ShooterScene.Build;
		if (args.Length > 0 && args[0] == "farm") build = FarmScene.Build;
		if (build == null) {
			Console.Error.WriteLine("usage: dotnet run --project start -- shooter|farm");
			return 1;
		}
		// Each game is its own app with its own storage: .gamedata/shooter or .gamedata/farm.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), ".gamedata", args[0]);
		// The device's language is the machine's locale.
		string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
		Application.systemLanguage = lang.StartsWith("ja") ? SystemLanguage.Japanese : lang.StartsWith("zh_TW") ? SystemLanguage.ChineseTraditional
			: lang.StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
		build();
		EngineHost.Step();
		Print();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			string error = Run(w);
			if (error != null) Console.WriteLine(error);
			Print();
		}
		return 0;
	}

	public static string Run (params string[] w) {
		switch (w[0]) {
		case "quit":
			EngineHost.QuitRequested = true;
			return null;
		case "wait":
			float seconds;
			if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
			EngineHost.RunSeconds(seconds);
			return null;
		case "tap":
			return w.Length > 1 && Tap(w[1]) ? null : "nothing to tap called " + (w.Length > 1 ? w[1] : "");
		case "back":
			// The device's back key, pressed and released; the scripts see it on the next frame.
			Input.SetKey(KeyCode.Escape, true);
			Input.SetKey(KeyCode.Escape, false);
			EngineHost.Step();
			return null;
		case "answer":
			if (w.Length < 2 || (w[1] != "yes" && w[1] != "no") || AndroidDialog.current == null) return "usage: answer yes|no (while a native dialog is up)";
			AndroidDialog.Answer(w[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
			return null;
		case "network":
			if (w.Length < 2 || (w[1] != "off" && w[1] != "on")) return "usage: network off|on";
			Application.internetReachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			return null;
		case "focus":
			// The player leaves the app (off) or comes back to it (on); then one frame passes.
			if (w.Length < 2 || (w[1] != "off" && w[1] != "on")) return "usage: focus off|on";
			EngineHost.SendToAll("OnApplicationFocus", w[1] == "on");
			EngineHost.Step();
			return null;
		case "type":
			UIInput input = w.Length > 2 ? Array.Find(UnityEngine.Object.FindObjectsOfType<UIInput>(), i => i.name == w[1]) : null;
			if (input == null) return "usage: type NAME TEXT (an active input field)";
			input.value = string.Join(" ", w, 2, w.Length - 2);
			// Then the keyboard's return key: the input's On Submit list (the support chat sends its line).
			input.SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver);
			return null;
		case "swipe":
			float dx, dy;
			if (w.Length < 4 || !float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) return "usage: swipe NAME DX DY";
			// The object that catches the touches nothing else takes (UICamera.fallThrough) is swiped by its name too.
			GameObject go = Tappable(w[1]);
			if (go == null && (UICamera.fallThrough == null || UICamera.fallThrough.name != w[1])) return "nothing to swipe called " + w[1];
			UICamera.Swipe(go, new Vector2(dx, dy));
			return null;
		}
		return "commands: tap NAME, type NAME TEXT, swipe NAME DX DY, back, answer yes|no, network off|on, focus off|on, wait SECONDS, quit";
	}

	/// <summary>Taps the tappable object called name, then lets one frame pass, as no screen takes two taps in one frame.</summary>
	public static bool Tap (string name) {
		GameObject target = Tappable(name);
		if (target == null || !UICamera.Tap(target)) return false;
		EngineHost.Step();
		return true;
	}

	/// <summary>The first active object with an enabled collider called name, or null.</summary>
	public static GameObject Tappable (string name) {
		foreach (GameObject go in Tappables()) if (go.name == name) return go;
		return null;
	}

	/// <summary>The active objects with an enabled collider that are seen: what a player can tap.</summary>
	public static List<GameObject> Tappables () {
		List<GameObject> found = new List<GameObject>();
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>()) if (c.enabled && UICamera.IsVisible(c.gameObject) && !found.Contains(c.gameObject)) found.Add(c.gameObject);
		return found;
	}

	/// <summary>The texts of the active, enabled labels that show something and are seen.</summary>
	public static List<string> Labels () {
		List<string> found = new List<string>();
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>()) if (l.enabled && !string.IsNullOrEmpty(l.text) && UICamera.IsVisible(l.gameObject)) found.Add(l.text);
		return found;
	}

	static void Print () {
		Console.WriteLine("labels: " + string.Join(" | ", Labels()).Replace("\n", " / "));
		if (AndroidDialog.current != null) Console.WriteLine("dialog: " + AndroidDialog.current.title);
		if (UITooltip.shownText != null) Console.WriteLine("tooltip: " + UITooltip.shownText.Replace("\n", " / "));
		List<string> names = Tappables().ConvertAll(go => go.name);
		Console.WriteLine("tap: " + string.Join(", ", names));
	}
}
