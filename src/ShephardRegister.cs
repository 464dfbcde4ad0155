/*
 * A registration button that signs in with the name typed in the input field. A release, or
 * submit, ignores an empty name. With no network it saves the name and starts offline; otherwise
 * it signs in with that name. On success it fetches the player info into the save data and starts
 * the game, and any error starts offline.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ShephardRegister : MonoBehaviour {
    public UISprite mySprite;
    public UIInput nameInput;
    public GameObject parentPanel;
    public void submit(){
    	// Sends the input's submit through the same path as a button release.
    	OnPress(false);
    }
	void OnPress(bool pressed){
    	if(pressed){
    		mySprite.color = Color.gray;
    	}else{
    		mySprite.color = Color.white;
    		MasterAudio.PlaySoundAndForget("Click");
    		if(nameInput.value == null || nameInput.value.Length < 1){
				return;
			}
			// Offline, the typed name is saved locally and the game starts without a server
			// account; online, the typed name signs in.
			if(Application.internetReachability == NetworkReachability.NotReachable){
				// Only the offline path saves the typed name here; online, the name comes from the
				// server's player info.
				SaveData.instance.playerName = nameInput.value;
				parentPanel.SetActive(false);
    			ShephardInit.OfflineStart("No internet");
			}else{
				parentPanel.SetActive(false);
				Loading.Show();
				ZallaDexLogin.PlayerProfile.login(nameInput.value, SystemSettings.SettingData.instance.language, loginFinished);
			}
    	}
    }
    
    private void loginFinished(string error, string message){
		if(error != null){
			// Unlike the login button, the raw error is passed on without a step prefix.
			ShephardInit.OfflineStart(error);
			return;
		}
		ZallaDexLogin.PlayerProfile.getPlayerInfo(new ZallaDexLogin.ZallaDexProfileCallback(playerInfoFinished));
	}
	private void playerInfoFinished(string error, string message){
		if(error != null){
			ShephardInit.OfflineStart(error);
			return;
		}
		SaveData.instance.playerName = ZallaDexLogin.PlayerProfile.playerInfo.nick;
        SaveData.instance.playerID = ZallaDexLogin.PlayerProfile.playerInfo.pid;
        SaveData.instance.fbID = ZallaDexLogin.PlayerProfile.playerInfo.fbID;
		SaveData.instance.googleID = ZallaDexLogin.PlayerProfile.playerInfo.googleID;
		ShephardInit.StartGame();
    }
}
