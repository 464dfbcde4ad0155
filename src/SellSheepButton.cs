/*
 * Sells the sheep shown in the observe panel. A press asks for confirmation, and a confirmed sale
 * sends a status update for that sheep to the server while a loading indicator shows. Only a reply
 * without an error removes the sheep from the save data, opens the sold panel with its price, and
 * updates coins, experience, daily and total revenue and the server stats. The price is kept in a
 * field so that the later coin callback can report the same amount to missions.
 */
using UnityEngine;

using System;
using DarkTonic.MasterAudio;

using ZallaDexLogin;

public class SellSheepButton : MonoBehaviour
{
	public GameObject soldPanel;

	UISprite mySprite;
	int price;

	// Use this for initialization
	void Start ()
	{
		mySprite = GetComponent<UISprite> ();
	}
	
	/// <summary>
	/// The sprite turns grey while held, and the sale flow starts only on release.
	/// </summary>
	void OnPress (bool pressed)
	{
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			mySprite.color = Color.white;
			MasterAudio.PlaySoundAndForget ("Click");

			if (ObservePanel.subject == null) {
				TextEffect.PlayOnQueueAndForget (
					TextLocalization.Language.text ("No Sheep selected"),
					120,
					new Vector3 (0.5f * Screen.width, 0.8f * Screen.height),
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 1f, 1f, 0f), new Color (1f, 0.2f, 0.2f, 1f), 3.8f),
						new TextScaleTween (0.3f, 1f, 3.8f),
						new TextPositionTween (new Vector3 (0f, 50f), Vector3.zero, 3.8f)),
					0.7f,
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 0.2f, 0.2f, 1f), new Color (1f, 0.5f, 0.5f, 0f), 3f)));
			} else {
				ConfirmationWindow.Create (TextLocalization.Language.text ("confirmSell"), OnDialogue);
			}
		}
	}

	void OnDialogue (bool result)
	{
		if (result) {
			PlayerProfile.petQuery (new PetQuery (PetAction.updateStatus, Int32.Parse (ObservePanel.subject.sheepID), 99), onPetSold);
			// Loading stays visible until onPetSold hides it, whether the reply succeeds or fails.
			Loading.Show ();
		}
	}

	void onPetSold (string error, string message)
	{
		Loading.Hide ();
		// On any error the sheep is kept and nothing is saved or earned; only an offline notice
		// appears.
		if (error != null) {
			TextEffect.Notice (TextLocalization.Language.text ("offline"));
			return;
		}
		price = 0;
		string breed = ObservePanel.subject.breedName;
		// Integer division raises the reward every two stars: star 1 or 2 gives 5 XP, star 3 or 4
		// gives 8, and star 5 gives 11.
		int xp = 3 * ((ShephardConfig.SheepCfg [ObservePanel.subject.breedName] ["star"].AsInt - 1) / 2) + 5;
		// Only a sheep with status 1 sells for its configured price. Any other status sells for 0,
		// which skips every earning step below and only saves. A curse halves the price with
		// integer division, so 151 becomes 75.
		if (ObservePanel.subject.status == 1) {
			price = ShephardConfig.SheepCfg [ObservePanel.subject.breedName] ["price"].AsInt;
			if (SaveData.instance.curse > 0) {
				price = price / 2;
			}
		}
		SoldPanel.sellingPrice = price;
		OpenPanelButton.Open (soldPanel);

		// perform the action
		SaveData.instance.RemoveSheep (ObservePanel.subject);
		SaveData.instance.sheepSoldTotal += 1;
		PlayerProfile.statsQuery (new StatsQuery (StatsAction.set, "sheepSold", SaveData.instance.sheepSoldTotal), onUpdate);

		FarmController.instance.UpdateLocalNotifications ();

		if (SaveData.instance.tutorialStage == 2) {
			SaveData.SetTutorialStage (3);
			ShepherdTutorial.instance.Load (3);
		}

		if (price > 0) {
			SaveData.earnCurrency (InGameCurrency.coin, price);
			PlayerProfile.statsQuery (new StatsQuery (StatsAction.earn, "coin", price), onCoinUpdate);

			PlayerProfile.galleryQuery (breed, onGalleryUpdate);
			// The first sale of a day starts the day's revenue anew.
			if (SaveData.instance.salesDate != PlayerProfile.ServerTime.ToString ("MM-dd-yyyy"))
				SaveData.instance.dailyRevenue = 0;
			SaveData.instance.dailyRevenue += price;
			if (SaveData.instance.dailyRevenue > SaveData.instance.dailyRevenueHi) {
				SaveData.instance.dailyRevenueHi = SaveData.instance.dailyRevenue;
			}
			SaveData.instance.revenueTotal += price;
			// The date is stored after the comparison above, so the next sale on the same server
			// day adds to dailyRevenue instead of resetting it.
			SaveData.instance.salesDate = PlayerProfile.ServerTime.ToString ("MM-dd-yyyy");
			// dailyRevenueHi
			PlayerProfile.statsQuery (new StatsQuery (StatsAction.set, "dailyRevenue", SaveData.instance.dailyRevenueHi), onUpdate);

			SaveData.earnXp (xp);
		} else {
			SaveData.save ();
		}
	}

	void onCoinUpdate (string error, string message)
	{
		ShepherdMission.AddCoinEarned (price);
	}

	void onGalleryUpdate (string error, string message)
	{
		PlayerProfile.statsQuery (new StatsQuery (StatsAction.set, "sheepUnlocked", SaveData.instance.sheepUnlocked), onUpdate);
	}

	void onUpdate (string error, string message)
	{
	}
}
