/*
 * Shows a daily check-in calendar of up to 28 slots and claims the current day's reward. Each time
 * the panel is enabled, OnEnable works out the current day from the player's check-in row and
 * whether a check-in is pending. It then ticks the slots before that day, marks or ticks the day's
 * own slot, and fills every slot's icon and quantity from PlayerProfile.CheckinList. Collect
 * accepts only the pending slot and sends the check-in. OnCheckin then grants that reward locally
 * and reruns OnEnable to redraw. The static tables map currencies and item codes to the sprites
 * their slots display.
 */
using UnityEngine;
using System.Collections.Generic;
using ZallaDexLogin;
using DarkTonic.MasterAudio;
using GameSecurity;

public class CheckinTab : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken tab.
	/// </summary>
	public static CheckinTab instance;
	
	public CheckinButt[] buttons = new CheckinButt[28];
	
	public UILabel dayLabel;
	
	public static Dictionary<int, SpriteInfo> currencySpriteInfo;
	public static Dictionary<string, SpriteInfo> itemSpriteInfo;
	/// <summary>
	/// Both tables are filled once, before the class is first used. A reward whose currency number
	/// or item code is not a key here makes the lookups in OnEnable throw KeyNotFoundException.
	/// </summary>
	static CheckinTab () {
		currencySpriteInfo = new Dictionary<int, SpriteInfo> ();
		currencySpriteInfo.Add ((int)InGameCurrency.coin, new SpriteInfo ("103", 94, 120));
		currencySpriteInfo.Add ((int)InGameCurrency.gem, new SpriteInfo ("d2", 96, 96));
		currencySpriteInfo.Add ((int)InGameCurrency.tickC, new SpriteInfo ("GG01", 98, 110));
		currencySpriteInfo.Add ((int)InGameCurrency.tickG, new SpriteInfo ("GG01c", 98, 110));
		itemSpriteInfo = new Dictionary<string, SpriteInfo> ();
		itemSpriteInfo.Add("CONSUM001C", new SpriteInfo ("03", 110, 110));
		itemSpriteInfo.Add ("CONSUM001A", new SpriteInfo ("01", 110, 110));
		itemSpriteInfo.Add("CONSUM002A", new SpriteInfo ("04", 110, 100));
		itemSpriteInfo.Add("CONSUM002C", new SpriteInfo ("06", 110, 100));
		itemSpriteInfo.Add("CONSUM003C", new SpriteInfo ("07", 115, 90));
		itemSpriteInfo.Add("CONSUM003A", new SpriteInfo ("09", 115, 90));
		itemSpriteInfo.Add("CONSUM008C", new SpriteInfo ("26", 80, 90));
		itemSpriteInfo.Add("CONSUM009C", new SpriteInfo ("27", 80, 90));
		itemSpriteInfo.Add("CONSUM006A", new SpriteInfo ("25", 38, 90));
		itemSpriteInfo.Add("CONSUM006C", new SpriteInfo ("23", 38, 90));
		itemSpriteInfo.Add("CONSUM005C", new SpriteInfo ("20", 38, 90));
		itemSpriteInfo.Add("CONSUM005A", new SpriteInfo ("22", 38, 90));
		itemSpriteInfo.Add("CONSUM007C", new SpriteInfo ("16", 38, 90));
		itemSpriteInfo.Add("CONSUM004A", new SpriteInfo ("19", 38, 90));
		itemSpriteInfo.Add("CONSUM004C", new SpriteInfo ("17", 38, 90));
	}
	/// <summary>
	/// This array is indexed by the reward's currency number, so its order must follow
	/// InGameCurrency's numeric values. OnCheckin also uses the same strings as localization keys.
	/// </summary>
	public static string[] currencyString = new string[] {"coin", "credit", "gem", "tickC", "tickR", "tickG"};
	
	/// <summary>
	/// One-based number of the slot shown as today; its button index is day - 1.
	/// </summary>
	private int day;
	// A slot's own sprite, which the current day's "b6" replaces.
	private string slotSprite;
	
	void Awake () {
		instance = this;
		// This is read before OnEnable can set any slot to "b6", so the sprite captured is
		// buttons[0]'s unmarked one.
		slotSprite = buttons [0].mySprite.spriteName;
	}
	void OnEnable () {
		// Example: checkinRow 5 with a check-in pending gives day 6, so slots 0–4 are ticked and
		// slot 5 is marked. With none pending, day is 5 and slot 4 is ticked instead.
		day = PlayerProfile.playerInfo.checkinRow + (PlayerProfile.playerInfo.canCheckin ?  1 : 0);
		// A pending check-in after 28 completed days would give 29, so day is held at the last
		// slot.
		if (day > 28) {
			day = 28;
		}
		dayLabel.text = TextLocalization.Language.text ("checkinCount") + day.ToString();
		// Every day before the current one is already claimed; the rest, of an earlier opening or
		// cycle, lose their tick and mark.
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].tick.enabled = i < day - 1;
			buttons [i].mySprite.spriteName = slotSprite;
		}
		// If a check-in is pending, the current slot gets the claim marker. Otherwise today is
		// already claimed, and its tick is added to those set by the loop.
		if (PlayerProfile.playerInfo.canCheckin) {
			buttons [day - 1].mySprite.spriteName = "b6";
		} else {
			buttons [day - 1].tick.enabled = true;
		}
		for (int i = 0; i < buttons.Length; i++) {
			// A single unit shows no count. Larger amounts read like x1,500, grouped by the
			// current culture's separator.
			if (PlayerProfile.CheckinList [i].amount < 2) {
				buttons [i].qtyLabel.text = string.Empty;
			} else {
				buttons [i].qtyLabel.text = 'x' + PlayerProfile.CheckinList [i].amount.ToString ("N0");
			}
			if (PlayerProfile.CheckinList [i].rewardType == (int)RewardType.currency) {
				NguiUtil.SetSprite (buttons [i].itemSprite, currencySpriteInfo[PlayerProfile.CheckinList [i].rewardEnum]);
				buttons [i].Setup (currencyString [PlayerProfile.CheckinList [i].rewardEnum], i);
			} else {
				NguiUtil.SetSprite (buttons [i].itemSprite, itemSpriteInfo [PlayerProfile.CheckinList [i].item]);
				buttons [i].Setup (PlayerProfile.CheckinList [i].item, i);
			}
		}
	}
	
	void OnDisable () {
		UITooltip.Hide ();
	}
	
	/// <summary>
	/// _day is a zero-based slot index, so only the marked slot (day - 1) starts a check-in. Taps
	/// on other slots, or after today is claimed, do nothing.
	/// </summary>
	public void Collect (int _day) {
		if (!PlayerProfile.playerInfo.canCheckin) {
			return;
		}
		if (_day + 1 != day) {
			return;
		}
		MasterAudio.PlaySoundAndForget ("Click");
		Loading.Show ();
		// The reward is granted only in OnCheckin, once this call reports back.
		PlayerProfile.checkIn(new ZallaDexProfileCallback(OnCheckin));
	}
	/// <summary>
	/// On error, only the loading overlay is removed; no reward is given and the calendar stays as
	/// it was.
	/// </summary>
	private void OnCheckin (string error, string message) {
		Loading.Hide ();
		if (error == null) {
			// day still holds its value from before the call, so this is the slot that was just
			// claimed.
			Reward reward = PlayerProfile.CheckinList [day - 1];
			MasterAudio.PlaySoundAndForget ("Get");
			if (reward.rewardType == (int)RewardType.currency) {
				DragoonSave.earnCurrency ((InGameCurrency) reward.rewardEnum, reward.amount);
				TextEffect.Notice (TextLocalization.Language.text ("earn") + ' ' + reward.amount.ToString ("N0") + ' ' + TextLocalization.Language.text(currencyString[reward.rewardEnum]));
			} else {
				TextEffect.Notice (TextLocalization.Language.text ("earn") + " [0000D4]" + TextLocalization.Language.text (reward.item));
			}
			// Recomputes day from the profile and redraws every slot.
			OnEnable ();
		}
	}
}
