/*
 * Shows one mail in detail. setup copies the mail's sender, subject, date and message into the
 * body label. It then shows either the mail's URL button or its attachment with a collect button.
 * mailID and reward hold the mail last opened, and the delete and collect requests and their
 * callbacks use them later. The list's scroll view is hidden while the panel is open; goBack or a
 * confirmed delete blanks the panel and rebuilds the list through the mail controller.
 */
using UnityEngine;

public class MailPanel : MBehaviour {

	public MailController mailController;
	public UILabel mailbodyLabel;
	public GameObject attachment;
	public UILabel attachmentLabel;
	public UIButton collectButton;
	public UILabel collectLabel;
	public GameObject delButton;
	public ButtonURL urlButton;
	public GameObject mailBoxPanel;
	int mailID;
	ClientReward reward;
	bool collecting = false;
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Hides everything mail-specific, so the panel shows nothing stale the next time it opens.
	/// </summary>
	void turnBlank()
	{
		attachment.SetActive(false);
		urlButton.gameObject.SetActive(false);
		mailbodyLabel.text = " ";
		delButton.SetActive(false);
	}
	
	public void setup(int index)
	{
		mailID = ZallaDexLogin.PlayerProfile.Mail[index].mid;
		// Opening an unread mail tells the server it is read, and the reply is ignored.
		if(!ZallaDexLogin.PlayerProfile.Mail[index].isRead)
		{
			ZallaDexLogin.PlayerProfile.updateMail(mailID,ZallaDexLogin.MailAction.SetRead, OnMailUpdated);
		}
		collecting = false;
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		str.Append(TextLocalization.Language.text("sender")).Append(": ").Append(ZallaDexLogin.PlayerProfile.Mail[index].sender).Append('\n');
		str.Append(TextLocalization.Language.text("subject")).Append(": ").Append(ZallaDexLogin.PlayerProfile.Mail[index].subject).Append('\n');
		// Keeps only the first 10 characters of the date string.
		str.Append(TextLocalization.Language.text("date")).Append(": ").Append(ZallaDexLogin.PlayerProfile.Mail[index].date.Substring(0,10)).Append('\n').Append('\n');
		str.Append(ZallaDexLogin.PlayerProfile.Mail[index].message);
		mailbodyLabel.text = str.ToString();
		// A negative reward type marks a mail without an attachment. Such a mail may carry a URL
		// instead, whose button is shown only when the URL is non-empty.
		if(ZallaDexLogin.PlayerProfile.Mail[index].reward.rewardType < 0)
		{
			attachment.SetActive(false);
			//URL
			if( ZallaDexLogin.PlayerProfile.Mail[index].url != null && ZallaDexLogin.PlayerProfile.Mail[index].url.Length > 0)
			{
				urlButton.gameObject.SetActive(true);
				urlButton.URL = ZallaDexLogin.PlayerProfile.Mail[index].url;
			}
			else
			{
				urlButton.gameObject.SetActive(false);
			}
		}
		else
		{
			urlButton.gameObject.SetActive(false);
			// The attachment fields are copied into reward so OnRewardCollected can apply it after
			// the server answers.
			reward.type =(RewardType) ZallaDexLogin.PlayerProfile.Mail[index].reward.rewardType;
			reward.rewardEnum = ZallaDexLogin.PlayerProfile.Mail[index].reward.rewardEnum;
			reward.amount = ZallaDexLogin.PlayerProfile.Mail[index].reward.amount;
			str = new System.Text.StringBuilder();
			str.Append(TextLocalization.Language.text("attach")).Append(":\n");
			if( reward.type == RewardType.item)
			{
				// Item names come from a localized key made of "item" plus the enum value;
				// currency names come from the InGameCurrency name of the same value.
				str.Append(TextLocalization.Language.text("item")).Append(':').Append(TextLocalization.Language.text("item"+reward.rewardEnum.ToString()));
				str.Append('x').Append(reward.amount);
			}
			else if ( reward.type == RewardType.currency)
			{
				str.Append(TextLocalization.Language.text(((InGameCurrency)reward.rewardEnum).ToString())).Append(' ').Append(reward.amount);
			}
			attachmentLabel.text = str.ToString();

			// An already collected attachment shows a disabled button with its collider off, so it
			// ignores taps.
			if(!ZallaDexLogin.PlayerProfile.Mail[index].isCollected)
			{
				collectButton.SetState(UIButtonColor.State.Normal,true);
				collectButton.collider.enabled = true;
				collectLabel.text = TextLocalization.Language.text("collect");
			}
			else
			{
				collectButton.SetState(UIButtonColor.State.Disabled, true);
				collectLabel.text = TextLocalization.Language.text("collected");
				collectButton.collider.enabled = false;
			}
			attachment.SetActive(true);
		}
		delButton.SetActive(true);
		mailController.scrollView.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	public void goBack()
	{
		turnBlank();
		mailController.OnEnable();
	}
	
	public void deleteMail()
	{
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmDel"), OnConfirmDelete);
	}
	
	void OnConfirmDelete( bool result)
	{
		if(result)
		{
			// The list is rebuilt at once, without waiting for the server reply.
			ZallaDexLogin.PlayerProfile.updateMail(mailID,ZallaDexLogin.MailAction.Delete,OnMailUpdated);
			turnBlank();
			mailController.OnEnable();
		}
	}
	
	void OnMailUpdated(string error, string message)
	{
		
	}
	
	public void collectReward()
	{
		// The collecting flag blocks a second request while one is in flight; the answer clears
		// it, so a failed collect can be tapped again.
		if(collecting)
			return;
		collecting = true;
		ZallaDexLogin.PlayerProfile.updateMail(mailID,ZallaDexLogin.MailAction.CollectAttachment,OnRewardCollected);
	}
	
	void OnRewardCollected(string error, string message)
	{
		collecting = false;
		// Only a successful reply applies the reward locally and locks the button. On error, the
		// button stays enabled.
		if( error == null )
		{
			reward.collect();
			collectButton.SetState(UIButtonColor.State.Disabled, true);
			collectLabel.text = TextLocalization.Language.text("collected");
			collectButton.collider.enabled = false;
		}
	}
}
