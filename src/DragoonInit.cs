/*
 * Drives the title screen from launch to the town. Awake picks the text language from the system
 * language, loads the save and texts, swaps the logo and starts the purchase and ads services.
 * Start asks for the server time and the latest version number, and flies the saved hero in before
 * fading in the login buttons. After a login, StartGame fetches extra texts, waits for them and
 * the server time, loads the cloud save and runs the exit sequence, which hands control to the
 * town and destroys this whole hierarchy.
 */
using UnityEngine;
using System.Collections;
using ZalladexIAP;

public class DragoonInit : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDisable and Restart; the static StartGame and OfflineStart
	/// reach the live object through it.
	/// </summary>
	public static DragoonInit instance;

	/// <summary>
	/// 1 while the batch fetch is pending, 0 once it succeeded, -1 once it failed; StartGameC polls
	/// it every frame.
	/// </summary>
	private int textLoading;
	private string languageFile;

	public SpriteRenderer logo;
	public GameObject offlineAlert;
	public GameObject oldVerAlert;
	public GameObject normalLogin;
	public DragoonLogin fblogin;
	/// <summary>
	/// True only once the server time came back without error; StartGameC won't go on without it.
	/// </summary>
	bool timeLoaded;

	public UISprite loginbuttons;
	public UILabel errorLabel;
	public DragoonRegister register;

	public UILabel[] idLabel = new UILabel[3];
	public Sprite[] logoMat = new Sprite[3];
	public static int versionCode = 1;
	void Awake () {
		instance = this;
		// All three Chinese system languages share one text set, and any language other than
		// Chinese or Japanese falls back to English.
		if (Application.systemLanguage == SystemLanguage.ChineseTraditional ||
			Application.systemLanguage == SystemLanguage.Chinese ||
			Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			SystemSettings.SettingData.instance.language = "zh-tw";
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			SystemSettings.SettingData.instance.language = "jp";
				} else {
					SystemSettings.SettingData.instance.language = "en";
				}
		DragoonSave.load();
		TextLocalization.Language.loadFromResources ("Text/" + SystemSettings.SettingData.instance.language);
        // English keeps the logo sprite set in the scene; only Japanese and Chinese swap it, using
        // slots 0 and 1 of logoMat.
        if (SystemSettings.SettingData.instance.language == "jp")
        {
            logo.sprite = logoMat[0];
        }
        else
            if (SystemSettings.SettingData.instance.language == "zh-tw")
            {
                logo.sprite = logoMat[1];
            }
        
		ZallaDexLogin.PlayerProfile.setGame ("YOUR_GAME_ID");
		IapController.instance.Init (OnIapInited, BuyGemTab.OnTransactionCompleted);
		TelroTro.AdsController.init ("YOUR_ADS_APP_ID");
	}

	void OnIapInited(string error,string message){
	}

	void Start () {
		// With a time scale of 0, Time.deltaTime is 0 and the timed coroutines below would never
		// finish.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		AndroidQuitDialog.SetActive(true);
		SystemSettings.SoundSettings.updateVolume();
		// No saved ID gives an empty label, otherwise the ID after "ID ".
		idLabel[0].text = DragoonSave.instance.playerID == null || DragoonSave.instance.playerID == string.Empty ? string.Empty : "ID " + DragoonSave.instance.playerID;
		// Any saved social ID longer than one character hides the normal login entry.
		if (DragoonSave.instance.fbID.Length > 1 || DragoonSave.instance.googleID.Length >1) {
			normalLogin.SetActive(false);
		}
		timeLoaded = false;
		// The reply comes back later, so a login that ends before it arrives is treated as offline
		// by StartGameC.
		ZallaDexLogin.PlayerProfile.LoadServerTime (ServerTimeLoaded);
		StartCoroutine (VersionChecker("YOUR_GAME_ID"));
		StartCoroutine(protagonistFlyin());
	}

	IEnumerator protagonistFlyin(){
		// The saved hero index picks the portrait; at rate 0.66667 the fly-in lasts about 1.5
		// seconds, and the login buttons appear only after it.
		StartPortrait p = register.characters[DragoonSave.instance.selectedChar];
		p.character.transform.localScale = Vector3.one;
		float timer = 0;
		while(timer<1){
			timer+= Time.deltaTime * 0.66667f;
			p.transform.localPosition = Vector3.Lerp(new Vector3(-6.45f,6.5f,0),new Vector3(-0.47f,0.75f,0),timer);
			yield return null;
		}
		ShowLogin();
		yield break;
	}

	public void ShowLogin(){
		loginbuttons.gameObject.SetActive(true);
		StartCoroutine (loginFadeIn());
	}

	IEnumerator loginFadeIn(){
		float timer = 0;
		while (timer < 1) {
			// Rate 2.8 makes the logo and buttons fade in together over about 0.36 seconds.
			timer+=Time.deltaTime * 2.8f;
			logo.color = new Color(1,1,1,Mathf.Lerp (0,1,timer));
			loginbuttons.alpha = Mathf.Lerp (0,1,timer);
			yield return null;
		}
	}
	
	IEnumerator VersionChecker(string gameID){
		WWWForm form = new WWWForm();
		form.AddField("game",gameID);
		WWW wwwPost = new WWW ("http://www.gamestudio.example/versionCheck.php", form);
		yield return wwwPost;
		// A network error skips the check and lets play go on; a reply that doesn't parse gives 0,
		// below the current versionCode of 1.
		if(wwwPost.error==null){
			int currentVer=0;
			int.TryParse(wwwPost.text, out currentVer);
			Debug.Log(currentVer);
			// Only a strictly newer server version blocks login: a reply of 2 against versionCode
			// 1 hides the login panel's parent and shows the old-version alert.
			if(currentVer>versionCode){
				normalLogin.transform.parent.gameObject.SetActive(false);
				oldVerAlert.SetActive(true);
			}
		}
	}

	void ServerTimeLoaded(string error, string message){
		if (error == null) {
			Debug.Log(ZallaDexLogin.PlayerProfile.ServerTime);
			timeLoaded = true;
		}
	}

	public static void StartGame(){
		// Both login scripts call this once the player info has arrived.
		instance.StartCoroutine (instance.StartGameC ());
	}

	public static void OfflineStart(string error){
		Loading.Hide ();
		instance.offlineAlert.SetActive (true);
	}

	IEnumerator StartGameC(){
		// Set before the fetch, so a callback that fires at once still overwrites it and the wait
		// loop ends.
		textLoading = 1;
		ZallaDexLogin.PlayerProfile.batchFetch (OnLanguageLoaded);
		while (textLoading>0) {
			yield return null;
		}

		if(languageFile.Length>0){
			TextLocalization.Language.appendLanguage(languageFile);
		}
		
		// The game only goes on when both the texts and the server time loaded. Either failure
		// shows the offline alert and hides the loading overlay.
		if(textLoading<0 || !timeLoaded){
			Loading.Hide ();
			offlineAlert.SetActive(true);
		}else{
			// The server stats go into the save first, then the cloud load is waited for through
			// its cloudLoading flag before the exit sequence.
			DragoonSave.UpdateStats(ZallaDexLogin.PlayerProfile.playerStats);
			DragoonSave.CloudLoad();
			while(DragoonSave.cloudLoading)
				yield return null;
			LoadLevel ();
		}
	}

	private void OnLanguageLoaded(string error,string message){
		if(error == null){
			textLoading = 0;
			languageFile = message;
		}else{
			textLoading = -1;
			languageFile = string.Empty;
		}
	}

	void OnDisable(){
		instance = null;
	}	

	public void LoadLevel () {
		//Profile loaded, rock and roll, Play!
		StartCoroutine (MenuSequence());
	}

	/// <summary>
	/// left and right are the other two heroes, wrapping round. For example, chosen=2 gives left=0 and right=1.
	/// </summary>
	IEnumerator MenuSequence(){
		float timer=0;
		int chosen = DragoonSave.instance.selectedChar;
		int left = chosen+1;
		int right = left+1;
		if(left>2){
			left-=3;
		}
		if(right>2){
			right-=3;
		}
		// The fades start from the current alphas, since the register intro may have left the dark
		// overlay at 0.7 and the logo at 0.
		float darkA = register.dark.color.a;
		float logoA = logo.color.a;
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Wind");
		while (timer<1){
			timer+=Time.deltaTime;
			register.dark.color = new Color(0,0,0,Mathf.Lerp (darkA,0,timer));
			// A logo already at alpha 0 is left alone.
			if(logoA > 0){
				logo.color = new Color(1,1,1,Mathf.Lerp (logoA,0,timer));
			}
			idLabel[0].alpha = Mathf.Lerp (1,0,timer);
			idLabel[1].alpha = Mathf.Lerp (1,0,timer);
			idLabel[2].alpha = Mathf.Lerp (1,0,timer);
			// Over about one second the chosen hero drops 24 units while the other two move up and
			// outward, scattering the three.
			register.characters[chosen].transform.Translate (new Vector3(0,-24 * Time.deltaTime,0));
			register.characters[left].transform.Translate (new Vector3(-24.248f * Time.deltaTime,14 * Time.deltaTime,0));
			register.characters[right].transform.Translate (new Vector3(24.248f * Time.deltaTime,14 * Time.deltaTime,0));
			yield return null;
		}
		Loading.Hide ();
		register.dark.enabled = false;

		// The save's current hero type overrides selectedChar: H001, H002 and H003 give 0, 1 and
		// 2, and any other type keeps the earlier index.
		string hero = DragoonSave.CurrentHero.type;
		if(hero == "H001"){
			DragoonSave.instance.selectedChar = 0;
		}else if(hero == "H002"){
			DragoonSave.instance.selectedChar = 1;
		}else if(hero == "H003"){
			DragoonSave.instance.selectedChar = 2;
		}

		// The save is written before the town takes over; destroying the root removes this object
		// along with the whole title hierarchy.
		DragoonSave.save ();
		DragoonTown.instance.updateHUD ();
		DragoonTown.instance.WakeUp();
		Destroy(transform.root.gameObject);
	}

	public void Restart(){
		// Clearing instance before reloading scene 0 lets the reloaded scene's Awake set a new
		// one.
		ZallaDexLogin.PlayerProfile.Release ();
		TextEffect.Release ();
		instance = null;
		Application.LoadLevel (0);
	}

	public void DownloadNewVersion(){
		Application.OpenURL ("http://www.gamestudio.example/getGame.php?game=dragoonmaiden");
	}

	IEnumerator reset(){
		yield return null;
		Application.LoadLevel (0);
	}
}
