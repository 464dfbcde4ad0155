/*
 * Mail list entry that shows a shortened subject and an unread marker, and opens its mail in the
 * detail panel when tapped without dragging.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
public class MailButton : MonoBehaviour {
	
	public UILabel subjectLabel;
	public UILabel readLabel;
	public GameObject parentPanel;
	public MailPanel mailPanel;
	int mailIndex;
	bool ispressing = false;
	
	UISprite mySprite;
	// Use this for initialization
	void Start () {
		mySprite = GetComponent<UISprite>();
	}
	
	public void setup(string subject, bool read, int index)
	{
		// Subjects over 12 characters are cut to 10 plus an ellipsis, so a 15-character subject
		// shows its first 10.
		if(subject.Length > 12)
		{
			subjectLabel.text = subject.Substring(0,10)+"...";
		}
		else
		{
			subjectLabel.text = subject;
		}
		readLabel.enabled = !read;
		mailIndex = index;
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// A drag clears the pressing flag, so scrolling the list never opens a mail on release.
	/// </summary>
	void OnDrag()
	{
		if(ispressing)
		{
			mySprite.color = Color.white;
		}
		ispressing = false;
	} 
	
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			mySprite.color = Color.grey;
			
			ispressing = true;
		}
		else
		{
			mySprite.color = Color.white;
			// Only a release after an undisturbed press opens the mail, and the unread marker is
			// hidden locally at once.
			if(ispressing)
			{
				MasterAudio.PlaySoundAndForget("Click");
				readLabel.enabled = false;
				mailPanel.setup(mailIndex);
			}
			
			ispressing = false;
		}
	}
}
