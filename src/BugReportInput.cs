/*
 * Chat input for the support window. The controller enables or disables it through its collider.
 * On submit it strips symbols, sends non-empty text through the controller and echoes it into the
 * list.
 */
using UnityEngine;

public class BugReportInput : MonoBehaviour
{
	public BugReportController myController;
	UIInput mInput;
	
	bool activated;
	public UITextList textList;
	
	void Start()
	{
		mInput = GetComponent<UIInput>();
		mInput.label.maxLineCount = 1;
	}
	
	public void setActive(bool on)
	{
		activated = on;
		// The controller may call setActive before this object's Start runs, so the collider is
		// looked up on first use.
		if(myCollider == null) myCollider = GetComponent<Collider>();
		myCollider.enabled = on;
	}
	
	Collider myCollider;
	
	public void OnSubmit ()
	{
		if(activated == false) return;
		
		if (textList != null)
		{
			string text = NGUIText.StripSymbols(mInput.value);

			if (!string.IsNullOrEmpty(text))
			{
				myController.sendQnA(text);

				textList.Add(DragoonSave.instance.playerName + ": " + text);
				mInput.value = string.Empty;
				mInput.isSelected = false;
			}
		}
	}
}
