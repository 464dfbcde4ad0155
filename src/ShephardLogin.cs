/*
 * A login button for one of three sign-in types. Normal sends a player without a saved name to the
 * register panel, starts offline when there is no network, and otherwise signs in with the saved
 * name. Facebook and Google sign in through the profile service. Every online path hides the panel
 * and shows loading before reaching loginFinished, which fetches the player info, copies it into
 * the save data and starts the game. Any error starts offline with a reason.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ShephardLogin : MonoBehaviour {
    public LoginType type;
    public enum LoginType{
		Normal,
		FB,
		Google
    }
    private UISprite mySprite;
    public GameObject parentPanel;
    public GameObject registerPanel;
    void Start(){
    	mySprite = GetComponent<UISprite>();
    }
    public void OnPress(bool pressed){
    	if(pressed){
    		mySprite.color = Color.gray;
    	}else{
    		mySprite.color = Color.white;
    		MasterAudio.PlaySoundAndForget("Click");
    		if(type == LoginType.Normal){
    			// A null or empty name both count as not registered.
    			if(SaveData.instance.playerName == null || SaveData.instance.playerName.Length < 1){
    				parentPanel.SetActive(false);
    				registerPanel.SetActive(true);
    			}else {
    				// With a name already saved and no network, the game starts offline; with a
    				// network the saved name signs in.
    				if(Application.internetReachability == NetworkReachability.NotReachable){  
						parentPanel.SetActive(false);
    					ShephardInit.OfflineStart("No Internet");
					}else{
						parentPanel.SetActive(false);
						Loading.Show();
						ZallaDexLogin.PlayerProfile.login(SaveData.instance.playerName, SystemSettings.SettingData.instance.language, loginFinished);
					}
    			}
    		}
			// Separate checks rather than else-if, but only one can match because type has a
			// single value.
			if(type == LoginType.FB){
    			if(SaveData.instance.playerName == null || SaveData.instance.playerName.Length < 1){
    				// Facebook and Google sign-in give an empty name the placeholder "Player"
    				// so later screens always have something to show, then sign in.
    				SaveData.instance.playerName = "Player";
    			}
				parentPanel.SetActive(false);
				Loading.Show();
				ZallaDexLogin.PlayerProfile.loginFB(SystemSettings.SettingData.instance.language, loginFinished);
			}
			if(type == LoginType.Google){
				if(SaveData.instance.playerName == null || SaveData.instance.playerName.Length < 1){
    				SaveData.instance.playerName = "Player";
    			}
				parentPanel.SetActive(false);
				Loading.Show();
				ZallaDexLogin.PlayerProfile.loginGoogle(SystemSettings.SettingData.instance.language, loginFinished);
			}
    	}
    }
   
    private void loginFinished(string error, string message){
		// Errors are prefixed with "login:" or "info:" so the reason passed to the offline start
		// shows which step failed.
		if(error != null){
			ShephardInit.OfflineStart("login:"+error);
			return;
		}
		ZallaDexLogin.PlayerProfile.getPlayerInfo(new ZallaDexLogin.ZallaDexProfileCallback(playerInfoFinished));
	}
	private void playerInfoFinished(string error, string message){
		if(error != null){
			ShephardInit.OfflineStart("info:"+error);
			return;
		}
		// The server's nick replaces the local name, including the "Player" placeholder.
		SaveData.instance.playerName = ZallaDexLogin.PlayerProfile.playerInfo.nick;
		SaveData.instance.playerID = ZallaDexLogin.PlayerProfile.playerInfo.pid;
		SaveData.instance.fbID = ZallaDexLogin.PlayerProfile.playerInfo.fbID;
		SaveData.instance.googleID = ZallaDexLogin.PlayerProfile.playerInfo.googleID;
		ShephardInit.StartGame();
	}
}
