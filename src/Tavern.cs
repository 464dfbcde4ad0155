/*
 * Shows the player's last mission in the tavern and pays out its reward. OnEnable draws the panel,
 * and a missionID of 0 means there is no mission. Collect asks the server to report the mission.
 * On success the coins are credited locally and the notices are shown. A second query is then
 * sent, and its callback hides the loading indicator and redraws the panel. The indicator stays up
 * across both queries.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using ZallaDexLogin;

public class Tavern : MonoBehaviour {
	public UILabel missionDes, coin, xp;
	public GameObject button;

	void OnEnable(){
		if(PlayerProfile.LastMission.missionID == 0){
			missionDes.text = string.Empty;
			coin.gameObject.SetActive(false);
			button.gameObject.SetActive(false);
		}else{
			coin.gameObject.SetActive(true);
			button.gameObject.SetActive(true);
		
			Mission mis = PlayerProfile.LastMission;
			
			// Caps the displayed progress at the goal, so 7 of 5 reads "(5/5)".
			if(mis.complete > mis.count)
				mis.complete = mis.count;
			
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append(TextLocalization.Language.text(mis.mName)).Append("\n(").Append(mis.complete).Append('/').Append(mis.count).Append(')');
			missionDes.text = str.ToString();
			
			coin.text = mis.coin.ToString("N0");
			xp.text = mis.xp.ToString("N0");
			
			// The collect button is visible only when the mission is complete.
			button.SetActive(mis.complete >= mis.count);
		}
	}
	
	public void Collect(){
		if(PlayerProfile.LastMission.missionID == 0)
			return;
		
		// Repeats the panel's completion check before contacting the server.
		if(PlayerProfile.LastMission.complete < PlayerProfile.LastMission.count)
			return;
		
		Loading.Show();
		PlayerProfile.missionQuery(PlayerProfile.LastMission.missionID, OnMissionReport);
	}
	void OnMissionReport(string error, string message){
		// On failure only the indicator is hidden, and nothing is credited.
		if(error != null){
			Loading.Hide();
			return;
		}
		// Only coins are credited here. XP appears only in the notice text.
		DragoonSave.earnCurrency(InGameCurrency.coin, PlayerProfile.LastMission.coin);
		Mission mis = PlayerProfile.LastMission;
		MasterAudio.PlaySoundAndForget("Get", 1);
		TextEffect.Notice(TextLocalization.Language.text("earn") + "[0000D4]" + mis.xp.ToString("N0") +" [FF0000]XP");
		TextEffect.Notice(TextLocalization.Language.text("earn") + "[0000D4]" + mis.coin.ToString("N0") + "[-] " + TextLocalization.Language.text("coin"));
		PlayerProfile.missionQuery(0, OnMissionLoaded);
	}
	void OnMissionLoaded(string error, string message){
		Loading.Hide();
		OnEnable();
	}
}
