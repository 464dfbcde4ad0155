using System;
using UnityEngine;
using ZallaDexLogin;
using TextLocalization;

/// <summary>
/// The farm's HUD, its log tab, the name tag templates and the local notifications.
/// </summary>
public class FarmController : MonoBehaviour {
	public static FarmController instance;

	public GameObject nameTagTemplate, timerTagTemplate;
	public Camera UiCamera;
	public UILabel coinLabel, gemLabel, levelLabel, logLabel;
	// The panel a tapped sheep opens.
	public GameObject observePanel;

	void Awake() {
		instance = this;
	}

	void Start() {
		updateHUD();
	}

	public void updateHUD() {
		coinLabel.text = SaveData.instance.coin.ToString("N0");
		gemLabel.text = SaveData.instance.gem.ToString("N0");
		levelLabel.text = Language.text("playerLvl") + " " + SaveData.instance.level + "  XP " + SaveData.instance.xp;
	}

	/// <summary>Adds a line to the farm log.</summary>
	public static void LogTab(string text) {
		instance.logLabel.text += text + "\n";
	}

	/// <summary>One notification for each child sheep, when it grows up.</summary>
	public void UpdateLocalNotifications() {
		UM_NotificationController.instance.CancelAllLocalNotifications();
		foreach(Sheep sheep in SaveData.instance.Sheeps) {
			if(sheep == null || sheep.status != 0)
				continue;
			DateTime grown = sheep.birthtime.AddMinutes(ShephardConfig.SheepCfg[sheep.breedName]["growth"].AsFloat);
			int seconds = (int)(grown - PlayerProfile.ServerTime).TotalSeconds;
			if(seconds > 0)
				UM_NotificationController.instance.ScheduleLocalNotification(Language.text("farmName"), sheep.sheepName + Language.text("growUp"), seconds);
		}
	}
}
