/*
 * Builds the mailbox list with one button per profile mail, reusing buttons from the last build,
 * cloning more from the template and destroying extras. Buttons stack down from the template 90
 * units apart. Each is told its mail index, so a tap opens that mail, and the detail panel is
 * hidden afterwards. MailPanel calls OnEnable directly to rebuild the list after going back or
 * deleting.
 */
using UnityEngine;

public class MailController : MonoBehaviour {
	
	public GameObject buttonTemplate;
	public MailButton[] buttons;
	public UIPanel scrollView;
	public GameObject panel;
	float buttonHeight = 90;
	
	void OnDisable()
	{

	}

	public void OnEnable () {
		// With no mail the template is hidden and the buttons made after it are destroyed.
		if( ZallaDexLogin.PlayerProfile.Mail.Length == 0)
		{
			buttonTemplate.SetActive(false);
			for( int i = 1; i < buttons.Length; ++i)
			{
				Destroy(buttons[i].gameObject);
			}
			buttons = new MailButton[0];
			scrollView.gameObject.SetActive(true);
			panel.SetActive(false);
			return ;
		}
		scrollView.gameObject.SetActive(true);
		MailButton[] newButtons = new MailButton[ZallaDexLogin.PlayerProfile.Mail.Length];
		newButtons[0] = buttonTemplate.GetComponent<MailButton>();
		Vector3 localPos = buttonTemplate.transform.localPosition;
		Transform panelTrans = scrollView.cachedTransform;
		// Slot 0 is always the template, and existing buttons are reused by index. With 5 old
		// buttons and 3 mails, slots 1 and 2 are reused and slots 3 and 4 are destroyed below.
		for( int i = 1; i < newButtons.Length; ++i)
		{
			if( buttons.Length <= i )
			{
				newButtons[i]                   = ((GameObject)Instantiate(buttonTemplate)).GetComponent<MailButton>();
			}
			else
			{
				newButtons[i] = buttons[i];
			}
	        Transform t               = newButtons[i].transform;
	        t.parent                  = panelTrans;
	        t.localPosition           = localPos;
	        t.localScale              = Vector3.one;
	        t.localPosition += new Vector3(0, -buttonHeight * i,0);
			
		}
		for( int i = newButtons.Length; i < buttons.Length; ++i)
		{
			Destroy(buttons[i].gameObject);
		}
		buttons = newButtons;
		for( int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].setup(ZallaDexLogin.PlayerProfile.Mail[i].subject, ZallaDexLogin.PlayerProfile.Mail[i].isRead, i);	
		}
		panel.SetActive(false);
	}

}
