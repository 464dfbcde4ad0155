/*
 * Builds a yes/no window entirely at runtime. Create makes a labelled object with two child
 * buttons, and each button holds the window and its own answer. A click goes through Answer, which
 * destroys the window and then calls the callback.
 */
using UnityEngine;

/// <summary>
/// A yes/no window: tapping "yes" or "no" closes it and answers the callback with true or false.
/// </summary>
public class ConfirmationWindow : MonoBehaviour {
	GenericCallback<bool> callback;
	bool answered;

	public static ConfirmationWindow Create(string text, GenericCallback<bool> cb){
		ConfirmationWindow window = new GameObject("ConfirmationWindow").AddComponent<ConfirmationWindow>();
		window.callback = cb;
		window.gameObject.AddComponent<UILabel>().text = text;
		AddButton(window, "yes", true);
		AddButton(window, "no", false);
		return window;
	}

	/// <summary>
	/// The cost goes on a new line, with the amount grouped by the current culture (1500 shows as
	/// 1,500 in English) and the currency's name localized.
	/// </summary>
	public static ConfirmationWindow Create(string text, ItemCost cost, GenericCallback<bool> cb){
		return Create(text + "\n" + cost.amount.ToString("N0") + " " + TextLocalization.Language.text(cost.currency.ToString()), cb);
	}

	static void AddButton(ConfirmationWindow window, string name, bool answer){
		GameObject go = new GameObject(name);
		go.transform.parent = window.transform;
		go.AddComponent<BoxCollider>();
		Button button = go.AddComponent<Button>();
		button.window = window;
		button.answer = answer;
	}

	void Answer(bool answer){
		// The flag makes any click after the first do nothing before the destroy takes effect, so
		// the callback runs at most once.
		if(answered)
			return;
		answered = true;
		// Destroy comes before the callback, so a window opened from inside the callback is not
		// torn down with this one.
		Destroy(gameObject);
		if(callback != null)
			callback(answer);
	}

	class Button : MonoBehaviour {
		public ConfirmationWindow window;
		public bool answer;

		void OnClick(){
			window.Answer(answer);
		}
	}
}
