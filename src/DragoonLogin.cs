/*
 * Handles a tap on a login button, each instance set to one login type. Without a saved name the
 * register panel opens instead; otherwise the chosen service logs in, the player info is fetched
 * and copied into the save, and DragoonInit starts the game. The last tapped type is kept so
 * DragoonRegister logs in the same way.
 */
using UnityEngine;

public class DragoonLogin : MonoBehaviour {
	public enum LoginType{
		Normal,
		FB,
		Google
	}
	/// <summary>
	/// Read by DragoonRegister.confirmChar.
	/// </summary>
	public static LoginType method;
	public LoginType type;
	private UISprite mySprite;
	public GameObject parentPanel;
	public GameObject registerPanel;
	// The saved name that a social login puts back when it fails.
	private string savedName;
	void Start(){
		mySprite = GetComponent<UISprite> ();
	}
	/// <summary>
	/// A press greys the button; the release restores it and acts as the click.
	/// </summary>
	public void OnPress(bool pressed){
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			mySprite.color = Color.white;
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");	
			if(type == LoginType.Normal){
				if(DragoonSave.instance.playerName==null || DragoonSave.instance.playerName.Length<1){
					parentPanel.SetActive(false);
					registerPanel.SetActive(true);
				}else if(Application.internetReachability == NetworkReachability.NotReachable){
					parentPanel.SetActive(false);
					DragoonInit.OfflineStart("No Internet");
				}else{
					parentPanel.SetActive(false);
					Loading.Show ();
					ZallaDexLogin.PlayerProfile.login(DragoonSave.instance.playerName,SystemSettings.SettingData.instance.language,loginFinished);
				}
			}
			// Set on every tap, including taps that open the register panel, so confirmChar there
			// uses this service.
			method = type;
			if(type == LoginType.FB){
				if(DragoonSave.instance.playerName==null || DragoonSave.instance.playerName.Length<1){
					parentPanel.SetActive(false);
					registerPanel.SetActive(true);
				}else{
					// The real name is kept and a temporary name from "Dragoon1001" to
					// "Dragoon9998" sits in the save during the social login, as the int
					// Random.Range excludes its upper bound.
					savedName = DragoonSave.instance.playerName;
					DragoonSave.instance.playerName = "Dragoon" + Random.Range(1001,9999);
					parentPanel.SetActive(false);
					Loading.Show ();
					ZallaDexLogin.PlayerProfile.loginFB(SystemSettings.SettingData.instance.language,loginFinished);				
				}
			}
			if(type == LoginType.Google){
				if(DragoonSave.instance.playerName==null || DragoonSave.instance.playerName.Length<1){
					parentPanel.SetActive(false);
					registerPanel.SetActive(true);
				}else{
					savedName = DragoonSave.instance.playerName;
					DragoonSave.instance.playerName = "Dragoon" + Random.Range(1001,9999);
					parentPanel.SetActive(false);
					Loading.Show ();
					ZallaDexLogin.PlayerProfile.loginGoogle(SystemSettings.SettingData.instance.language,loginFinished);				
				}
			}
		}
	}
	
	/// <summary>
	/// Login and player-info failures both go to the offline alert, with a prefix that tells them
	/// apart, and a social login's failure gives the saved name back.
	/// </summary>
	void loginFinished(string error,string message){		
		if (error != null) {
			// savedName stays null until a social login, so a failed normal login leaves the name
			// as it is.
			if (savedName != null) DragoonSave.instance.playerName = savedName;
			Loading.Hide ();
			DragoonInit.OfflineStart("login:"+error);
			return;
		}
		ZallaDexLogin.PlayerProfile.getPlayerInfo(playerInfoFinished);
	}

	void playerInfoFinished(string error ,string message){		
		if(error!=null){
			if (savedName != null) DragoonSave.instance.playerName = savedName;
			Loading.Hide ();
			DragoonInit.OfflineStart("info:"+error);
			return;
		}
		// On success the server's nickname replaces any temporary name.
		DragoonSave.instance.playerName = ZallaDexLogin.PlayerProfile.playerInfo.nick;
		DragoonSave.instance.playerID = ZallaDexLogin.PlayerProfile.playerInfo.pid;
		DragoonSave.instance.fbID = ZallaDexLogin.PlayerProfile.playerInfo.fbID;
		DragoonSave.instance.googleID = ZallaDexLogin.PlayerProfile.playerInfo.googleID;	
		
		DragoonInit.StartGame();
	}
}
