/*
 * Runs the support chat. On enable it blocks input, clears the list and loads the message history.
 * Once loaded, it shows a greeting, then the messages in reverse of their stored order, and
 * unblocks input.
 */
using UnityEngine;
using ZallaDexLogin;

public class BugReportController : MonoBehaviour
{
	public UITextList textList;
	
	public BugReportInput myInput;
	
	/// <summary>
	/// Stays true until the first send reply after the window opens, so the auto-reply note appears
	/// once per opening.
	/// </summary>
	bool firstEnq;
	void OnEnable()
	{
		myInput.setActive(false);
		
		textList.Clear();
		PlayerProfile.getQnA(OnQnALoaded);
		
		firstEnq = true;
	}
	
	void OnQnALoaded(string error, string message)
	{
		if(error == null)
		{
			textList.Add("[FF0000]"+TextLocalization.Language.text("bugreportGreet")+"[-][000000]");
			for(int i = PlayerProfile.QnA.Length - 1; i >= 0; i--)
			{
				textList.Add((PlayerProfile.QnA[i].isQuery ? DragoonSave.instance.playerName : TextLocalization.Language.text("customerService")) + ": " + PlayerProfile.QnA[i].message);
			}
			
			myInput.setActive(true);
		}
	}
	
	public void sendQnA(string msg)
	{
		PlayerProfile.sendQnA(msg, OnQnASent);
	}
	
	void OnQnASent(string error, string message)
	{
		if(firstEnq)
		{
			textList.Add("[FF0000]"+TextLocalization.Language.text("bugreportAutoReply")+"[-]");
			firstEnq = false;
		}
	}
}
