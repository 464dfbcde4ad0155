/*
 * Drives one row of the trophy list. Setup fills the description, reward icon, quantity and
 * collect button from PlayerProfile.Trophy. Collect sends the trophy name to the server. The
 * callback credits currency rewards locally and locks the button as collected. Setup can be called
 * again to reuse the row for another index.
 */
using UnityEngine;
using ZallaDexLogin;
using DarkTonic.MasterAudio;

public class TrophyButt : MonoBehaviour {
	public CheckinButt rewardSprite;
	public UILabel desLabel;
	public UISprite collectButton;
	public UILabel collectLabel;
	
	int idx;
	string trophyName;
	public void Setup(int trophyIdx){
		idx = trophyIdx;
		trophyName = PlayerProfile.Trophy[trophyIdx].TrophyName;
		desLabel.text = TextLocalization.Language.text(PlayerProfile.Trophy[trophyIdx].TrophyName);
		// Amounts below 2 show no quantity, and larger ones read like "x1,500".
		if(PlayerProfile.Trophy[trophyIdx].reward.amount < 2)
			rewardSprite.qtyLabel.text = string.Empty;
		else
			rewardSprite.qtyLabel.text = 'x' + PlayerProfile.Trophy[trophyIdx].reward.amount.ToString("N0");
		// Currency rewards are looked up by rewardEnum and item rewards by item name.
		if(PlayerProfile.Trophy[trophyIdx].reward.rewardType == (int)RewardType.currency){
			NguiUtil.SetSprite(rewardSprite.itemSprite, CheckinTab.currencySpriteInfo[PlayerProfile.Trophy[trophyIdx].reward.rewardEnum]);
			rewardSprite.Setup(CheckinTab.currencyString[PlayerProfile.Trophy[trophyIdx].reward.rewardEnum], -1);
		}else{
			NguiUtil.SetSprite(rewardSprite.itemSprite, CheckinTab.itemSpriteInfo[PlayerProfile.Trophy[trophyIdx].reward.item]);
			rewardSprite.Setup(PlayerProfile.Trophy[trophyIdx].reward.item, -1);
		}
		
		rewardSprite.tick.enabled = PlayerProfile.Trophy[trophyIdx].collected;
		
		// The button is hidden until the trophy is achieved. After collection it stays visible but
		// gray and unclickable.
		if(PlayerProfile.Trophy[trophyIdx].achieved){
			collectButton.gameObject.SetActive(true);
			if(PlayerProfile.Trophy[trophyIdx].collected){
				collectLabel.text = TextLocalization.Language.text("collected");
				collectButton.color = Color.gray;
				collectButton.collider.enabled = false;
			}else{
				collectLabel.text = TextLocalization.Language.text("collect");
				collectButton.color = Color.white;
				collectButton.collider.enabled = true;
			}
		}else{
			collectButton.gameObject.SetActive(false);
		}
		
	}
	
	public void Collect(){
		Loading.Show();
		// The query uses the name saved by the last Setup.
		PlayerProfile.trophyQuery(TrophyAction.collect, trophyName, OnCollect);
	}
	void OnCollect(string error, string message){
		Loading.Hide();
		// Cleared whether or not the query succeeded.
		TrophyPanel.alerted = false;
		if(error == null){
			// Reads the reward through idx from the last Setup.
			Reward r = PlayerProfile.Trophy[idx].reward;
			MasterAudio.PlaySoundAndForget("Get", 1);
			// Only currency is credited here. Item rewards produce just a notice.
			if(r.rewardType == (int)RewardType.currency){
				DragoonSave.earnCurrency((InGameCurrency)r.rewardEnum, r.amount);
				TextEffect.Notice(TextLocalization.Language.text("earn") + ' ' + r.amount.ToString("N0") + ' ' + TextLocalization.Language.text(CheckinTab.currencyString[r.rewardEnum]));
			}else{
				TextEffect.Notice(TextLocalization.Language.text("earn") + " [0000D4]" + TextLocalization.Language.text(r.item));
			}
			rewardSprite.tick.enabled = true;
			collectLabel.text = TextLocalization.Language.text("collected");
			collectButton.color = Color.gray;
			collectButton.collider.enabled = false;
		}
	}
}
