// Stand-in for Android Native's AndroidDialog and UnionAssets' CEvent: the host or a test answers the dialog.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE {
	public class CEvent {
		public string name;
		public object data;
		public object dispatcher;

		public CEvent (string name, object data, object dispatcher) {
			this.name = name;
			this.data = data;
			this.dispatcher = dispatcher;
		}
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog {
	// The dialog on screen, null when none is.
	public static AndroidDialog current;
	public string title, message, yes, no;
	List<(string name, Action<UnionAssets.FLE.CEvent> handler)> listeners = new List<(string, Action<UnionAssets.FLE.CEvent>)>();

	public static AndroidDialog Create (string title, string message, string yes, string no) {
		current = new AndroidDialog { title = title, message = message, yes = yes, no = no };
		return current;
	}

	public void addEventListener (string name, Action<UnionAssets.FLE.CEvent> handler) { listeners.Add((name, handler)); }
	public void removeEventListener (string name, Action<UnionAssets.FLE.CEvent> handler) { listeners.Remove((name, handler)); }

	/// <summary>Host or test: the player answers the dialog on screen; its "complete" listeners get the result.</summary>
	public static void Answer (AndroidDialogResult result) {
		AndroidDialog dialog = current;
		if (dialog == null) return;
		current = null;
		UnionAssets.FLE.CEvent e = new UnionAssets.FLE.CEvent("complete", (int) result, dialog);
		foreach (var l in dialog.listeners.ToArray())
			if (l.name == "complete") l.handler(e);
	}
}
