using System.Collections.Generic;
using UnityEngine;
using TextLocalization;

/// <summary>
/// Dialogs one at a time: the front one shows its content, and tapping "close" calls its callback
/// with true and shows the next.
/// </summary>
public class DialogWindow : MonoBehaviour {
	static DialogWindow instance;
	Queue<Dialog> queue = new Queue<Dialog>();
	UILabel label;

	public static void Add(Dialog dialog) {
		if(instance == null) {
			instance = new GameObject("DialogWindow").AddComponent<DialogWindow>();
			instance.label = instance.gameObject.AddComponent<UILabel>();
			GameObject close = new GameObject("close");
			close.transform.parent = instance.transform;
			close.AddComponent<BoxCollider>();
			close.AddComponent<CloseButton>().window = instance;
		}
		instance.queue.Enqueue(dialog);
		if(instance.queue.Count == 1)
			instance.Show();
	}

	void Show() {
		label.text = queue.Peek().content;
		gameObject.SetActive(true);
	}

	void Close() {
		Dialog dialog = queue.Dequeue();
		if(queue.Count > 0)
			Show();
		else
			gameObject.SetActive(false);
		if(dialog.callback != null)
			dialog.callback(true);
	}

	class CloseButton : MonoBehaviour {
		public DialogWindow window;

		void OnClick() {
			window.Close();
		}
	}
}
