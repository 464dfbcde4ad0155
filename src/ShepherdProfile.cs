/*
 * Fills the profile screen from saved totals and building state, and handles its buttons for
 * sharing, inviting friends and upgrading the building. OnEnable rebuilds the revenue text and the
 * upgrade section every time the screen is shown. Start runs once to pick the most-sold breed from
 * the gallery list and show it with its stats. Invites pay 100 coins per friend up to a daily
 * allowance that is stored in PlayerPrefs and keyed by the server date. Upgrade, speed-up and
 * cancel each go through a confirmation window before they call the build controller.
 */
using UnityEngine;

using System.Text;

using ZallaDexLogin;

public class ShepherdProfile : MonoBehaviour
{
	public UILabel playerStats;
	public UILabel farmStats;

	public SheepSprite sheepSprite;
	string sheepBreed;

	public MeshRenderer profilePic;

	public UILabel buildingDesc;
	public UILabel upgradePrice;
	public UILabel upgradeDuration;
	public GameObject upgradeButton;
	public GameObject gemSpeedButton;

	ItemCost upgradeCost;
	// Invite bonuses left on the server's day, 20 a day; kept on the device so that a reopened screen or a restart
	// does not renew them.
	int coinBonusLimit {
		// A stored date other than today's server date yields a fresh 20. The setter always stamps
		// today, so any write starts tracking the current day.
		get { return PlayerPrefs.GetString ("inviteBonusDay") == PlayerProfile.ServerTime.ToString ("yyyyMMdd") ? PlayerPrefs.GetInt ("inviteBonusLeft") : 20; }
		set { PlayerPrefs.SetString ("inviteBonusDay", PlayerProfile.ServerTime.ToString ("yyyyMMdd")); PlayerPrefs.SetInt ("inviteBonusLeft", value); }
	}

	/// <summary>
	/// This runs on every show, so the totals include sales made since the last visit. The profile
	/// picture replaces the shared material's texture only when one is loaded.
	/// </summary>
	void OnEnable ()
	{
		Texture2D pic = PlayerProfile.ProfilePic;
		if (pic != null) {
			profilePic.sharedMaterial.mainTexture = pic;
		}

		StringBuilder sb = new StringBuilder ();
		sb.Append (TextLocalization.Language.text ("revenueTtl"));
		sb.Append ("\n   ");
		sb.Append (SaveData.instance.revenueTotal.ToString ("N0"));
		sb.Append ("\n");
		sb.Append (TextLocalization.Language.text ("sheepSold"));
		sb.Append ("\n   ");
		sb.Append (SaveData.instance.sheepSoldTotal.ToString ("N0"));
		sb.Append ("\n");
		sb.Append (TextLocalization.Language.text ("revenueDaily"));
		sb.Append ("\n   ");
		sb.Append (SaveData.instance.dailyRevenue.ToString ("N0"));
		sb.Append ("\n");
		sb.Append (TextLocalization.Language.text ("revenueDailyHi"));
		sb.Append ("\n   ");
		sb.Append (SaveData.instance.dailyRevenueHi.ToString ("N0"));

		playerStats.text = sb.ToString ();

		// The description key is BD01 followed by the rank, so rank 3 reads key BD013.
		buildingDesc.text = TextLocalization.Language.text ("BD01" + BuildController.LastBuilding.rank);

		// At rank 10 or above both price labels show dashes and both buttons hide. Below it,
		// building status 1 shows the upgrade button, and any other status shows the gem speed-up
		// button.
		if (BuildController.LastBuilding.rank >= 10) {
			upgradePrice.text = "--";
			upgradeDuration.text = "--";

			upgradeButton.SetActive (false);
			gemSpeedButton.SetActive (false);
		} else {
			upgradeCost = BuildController.UpgradeCost;
			upgradePrice.text = upgradeCost.amount.ToString ("N0");
			upgradeDuration.text = TextLocalization.Language.duration (BuildController.UpgradeDuration);

			if (BuildController.LastBuilding.status == 1) {
				upgradeButton.SetActive (true);
				gemSpeedButton.SetActive (false);
			} else {
				upgradeButton.SetActive (false);
				gemSpeedButton.SetActive (true);
			}
		}
	}

	void Start ()
	{
		// The search starts from a fixed default breed with a count of 0. Because the test is >=,
		// ties go to the later gallery entry, and even an entry with a count of 0 replaces the
		// default.
		sheepBreed = "AA01001";
		int mostSold = 0;
		for (int i = 0; i < PlayerProfile.GalleryList.Count; i++) {
			if (PlayerProfile.GalleryList [i].AsInt >= mostSold) {
				mostSold = PlayerProfile.GalleryList [i].AsInt;
				sheepBreed = PlayerProfile.GalleryList.getKeyAt (i);
			}
		}

		StringBuilder sb = new StringBuilder ();
		sb.Append (TextLocalization.Language.text ("sheepBreed"));
		sb.Append (TextLocalization.Language.text (sheepBreed));
		sb.Append ("\n\n");
		sb.Append (TextLocalization.Language.text ("sheepRank"));
		sb.Append ((string)ShephardConfig.SheepCfg [sheepBreed] ["star"]);
		sb.Append ("\n\n");
		sb.Append (TextLocalization.Language.text ("sheepSold"));
		sb.Append (mostSold.ToString ("N0"));

		farmStats.text = sb.ToString ();

		Invoke ("delaySpawnSheep", 0.3f);
	}

	void delaySpawnSheep ()
	{
		// Passing false keeps the sheep alive when this screen is disabled.
		sheepSprite.Show (sheepBreed, false);
	}

	/// <summary>
	/// Both share methods send the same four stats as one comma-separated line, with each label
	/// followed directly by its number.
	/// </summary>
	public void shareFB ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append (TextLocalization.Language.text ("revenueTtl"));
		sb.Append (SaveData.instance.revenueTotal.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("sheepSold"));
		sb.Append (SaveData.instance.sheepSoldTotal.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("revenueDaily"));
		sb.Append (SaveData.instance.dailyRevenue.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("revenueDailyHi"));
		sb.Append (SaveData.instance.dailyRevenueHi.ToString ("N0"));

		PlayerProfile.shareToFB (
			"https://play.google.com/store/apps/details?id=com.example.shepherdgame",
			TextLocalization.Language.text ("shareTitle"),
			TextLocalization.Language.text ("shareCaption"),
			sb.ToString (),
			"http://www.gamestudio.example/shepherd.jpg"
		);
	}

	public void shareG ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append (TextLocalization.Language.text ("revenueTtl"));
		sb.Append (SaveData.instance.revenueTotal.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("sheepSold"));
		sb.Append (SaveData.instance.sheepSoldTotal.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("revenueDaily"));
		sb.Append (SaveData.instance.dailyRevenue.ToString ("N0"));
		sb.Append (",");
		sb.Append (TextLocalization.Language.text ("revenueDailyHi"));
		sb.Append (SaveData.instance.dailyRevenueHi.ToString ("N0"));

		PlayerProfile.shareToGoogle (
			TextLocalization.Language.text ("shareTitle"),
			sb.ToString (),
			"http://www.gamestudio.example/shepherd.jpg"
		);
	}

	public void reqFB ()
	{
		PlayerProfile.inviteFB (TextLocalization.Language.text ("inviteTitle"), reqCompleted);
	}

	/// <summary>
	/// A failure or a null friend list changes nothing, not even the stored allowance.
	/// </summary>
	void reqCompleted (string err, string[] friends)
	{
		if (err == null && friends != null) {
			int invited = friends.Length;
			// Payment covers at most the remaining allowance. With 20 left, 25 friends pay for 20
			// and leave 0, while 5 friends pay for 5 and leave 15. An empty list still writes the
			// allowance and stamps today.
			if (invited > coinBonusLimit) {
				invited = coinBonusLimit;
				coinBonusLimit = 0;
			} else {
				coinBonusLimit = coinBonusLimit - invited;
			}

			if (invited > 0) {
				// Coins are added locally and also reported to the server as earned; at 100 per
				// friend, 20 friends give 2,000.
				SaveData.earnCurrency (InGameCurrency.coin, 100 * invited);
				PlayerProfile.statsQuery (new StatsQuery (StatsAction.earn, "coin", 100 * invited), onCoinUpdate);

				TextEffect.PlayOnQueueAndForget (
					"FB Bonus Coin: " + (100 * invited).ToString ("N0"),
					120,
					new Vector3 (0.5f * Screen.width, 0.8f * Screen.height),
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 1f, 1f, 0f), new Color (1f, 0.2f, 0.2f, 1f), 3.8f),
						new TextScaleTween (0.3f, 1f, 3.8f),
						new TextPositionTween (new Vector3 (0f, 50f), Vector3.zero, 3.8f)),
					0.7f,
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 0.2f, 0.2f, 1f), new Color (1f, 0.5f, 0.5f, 0f), 3f)));
			} else if (coinBonusLimit == 0) {
				// This is reached when no friend could be paid and the allowance is 0, which
				// includes an empty friend list on a day already used up.
				TextEffect.PlayOnQueueAndForget (
					"FB Bonus Today Quota Reached",
					120,
					new Vector3 (0.5f * Screen.width, 0.8f * Screen.height),
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 1f, 1f, 0f), new Color (1f, 0.2f, 0.2f, 1f), 3.8f),
						new TextScaleTween (0.3f, 1f, 3.8f),
						new TextPositionTween (new Vector3 (0f, 50f), Vector3.zero, 3.8f)),
					0.7f,
					new TextEffectPackage (
						new TextColorTween (new Color (1f, 0.2f, 0.2f, 1f), new Color (1f, 0.5f, 0.5f, 0f), 3f)));
			}
		}
	}

	void onCoinUpdate (string error, string message)
	{
	}

	public void Upgrade ()
	{
		// Affordability is checked before requirements, so a player short of both sees only the
		// cost message, worded for gems or coins by the cost's currency.
		if (!SaveData.canAfford (upgradeCost)) {
			TextEffect.PlayOnQueueAndForget (
				upgradeCost.currency == InGameCurrency.gem ? TextLocalization.Language.text ("cannotAffordGem") : TextLocalization.Language.text ("cannotAfford"),
				120,
				new Vector3 (0.5f * Screen.width, 0.8f * Screen.height),
				new TextEffectPackage (
					new TextColorTween (new Color (1f, 1f, 1f, 0f), new Color (1f, 0.2f, 0.2f, 1f), 3.8f),
					new TextScaleTween (0.3f, 1f, 3.8f),
					new TextPositionTween (new Vector3 (0f, 50f), Vector3.zero, 3.8f)),
				0.7f,
				new TextEffectPackage (
					new TextColorTween (new Color (1f, 0.2f, 0.2f, 1f), new Color (1f, 0.5f, 0.5f, 0f), 3f)));
		} else if (!BuildController.CanUpgrade) {
			TextEffect.PlayOnQueueAndForget (
				TextLocalization.Language.text ("reqNotMet"),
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
			ConfirmationWindow.Create (TextLocalization.Language.text ("confirmUpgrade"), OnConfirmUpgrade);
		}
	}

	void OnConfirmUpgrade (bool result)
	{
		if (result) {
			BuildController.instance.UpgradeBuilding ();
		}
	}

	public void SpeedUp ()
	{
		// The cost is one gem per started ten minutes remaining, rounded up: 45 minutes cost 5
		// gems and 61 minutes cost 7.
		int gemCost = Mathf.CeilToInt (
			0.1f * (float)(BuildController.LastBuilding.upgradeFinish - PlayerProfile.ServerTime).TotalMinutes
		);

		ConfirmationWindow.Create (TextLocalization.Language.text ("gemSpeed"), new ItemCost (InGameCurrency.gem, gemCost), OnGemSpeedUp);
	}

	void OnGemSpeedUp (bool result)
	{
		if (result) {
			BuildController.instance.GemSpeed ();
		}
	}

	public void CxlOperation ()
	{
		ConfirmationWindow.Create (TextLocalization.Language.text ("confirmCancel"), OnCxl);
	}

	void OnCxl (bool result)
	{
		if (result) {
			BuildController.instance.CancelOperation ();
		}
	}
}
