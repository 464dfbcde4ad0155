// Stand-in for Android Native's AndroidDialog and UnionAssets' CEvent: the host or a test answers the dialog.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE {
	public class CEvent {
		public object data, dispatcher;
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog {
	// The dialog on screen, null when none is.
	public static AndroidDialog current;
	public string title;
	// The only event the callers listen for is "complete".
	List<Action<UnionAssets.FLE.CEvent>> listeners = new List<Action<UnionAssets.FLE.CEvent>>();

	public static AndroidDialog Create (string title, string message, string yes, string no) {
		current = new AndroidDialog { title = title };
		return current;
	}

	public void addEventListener (string name, Action<UnionAssets.FLE.CEvent> handler) { listeners.Add(handler); }
	public void removeEventListener (string name, Action<UnionAssets.FLE.CEvent> handler) { listeners.Remove(handler); }

	/// <summary>Host or test: the player answers the dialog on screen; its listeners get the result.</summary>
	public static void Answer (AndroidDialogResult result) {
		AndroidDialog dialog = current;
		current = null;
		UnionAssets.FLE.CEvent e = new UnionAssets.FLE.CEvent { data = (int) result, dispatcher = dialog };
		foreach (Action<UnionAssets.FLE.CEvent> handler in dialog.listeners.ToArray()) handler(e);
	}
}
