using System;
using UnityEngine;
using ZallaDexLogin;

/// <summary>
/// A sheep on the field. Status: 0 child, 1 adult, 2 old, 3 sick, 4 ghost, 99 sold.
/// </summary>
public class Sheep : MonoBehaviour {
	static int barnSize = -1;

	public string sheepID, breedName, sheepName;
	public int gender, status, eaten, petted, zone;
	public DateTime wooltime, milktime;
	public float hunger, happiness, health, age;
	public int[] favefood = new int[0];
	// One entry for each of the nine feeds.
	public int[] knownfood = new int[9];
	public DateTime birthtime, feedtime;
	public Draggable draggable;

	void Awake() {
		draggable = GetComponent<Draggable>();
	}

	// A tap on the sheep shows it in the observe panel.
	void OnClick() {
		ObservePanel.subject = this;
		OpenPanelButton.Open(FarmController.instance.observePanel);
	}

	/// <summary>Hunger falls from 1 at feedtime to 0 after the breed's hunger minutes.</summary>
	public void hungerUpdate() {
		float maxHunger = ShephardConfig.SheepCfg[breedName]["hunger"].AsFloat;
		hunger = Mathf.Clamp01(1f - (float)(PlayerProfile.ServerTime - feedtime).TotalMinutes / maxHunger);
	}

	// SaveData.RemoveSheep has taken it off the list.
	public void GetSold() {
		Destroy(gameObject);
	}

	// Leaves the farm for good (sold, sacrificed).
	public void GoToHell() {
		SaveData.instance.Sheeps.Remove(this);
		Destroy(gameObject);
	}

	public static bool RanchFull {
		get {
			if(barnSize < 0)
				UpdateBarn();
			return SaveData.instance.Sheeps.Count >= barnSize;
		}
	}

	/// <summary>The ranch holds 10 sheep, and 5 more for each barn ("BD03") rank.</summary>
	public static void UpdateBarn() {
		barnSize = 10;
		for(int i = 0; i < PlayerProfile.BuildList.Length; i++) {
			if(PlayerProfile.BuildList[i].type == "BD03")
				barnSize += PlayerProfile.BuildList[i].rank * 5;
		}
	}
}
