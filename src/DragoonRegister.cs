/*
 * Runs new-player setup: on enable it gives the save a random name and opens a carousel of three
 * portraits, once per enable. Swipes, portrait taps and Select turn the carousel one step at a
 * time, and each portrait's activated flag blocks input while an animation plays. The submit
 * button stores a typed name, and confirmChar logs in with the service DragoonLogin recorded,
 * passing the chosen index, then fetches player info and starts the game.
 */
using UnityEngine;
using System.Collections;

public class DragoonRegister : MonoBehaviour {
	/// <summary>
	/// Set in OnEnable so StartPortrait can forward taps here.
	/// </summary>
	public static DragoonRegister instance;
	public UISprite mySprite;
	public UIInput nameInput;
	public StartPortrait[] characters = new StartPortrait[3];
	public GameObject parentPanel;
	public SpriteRenderer dark;

	/// <summary>
	/// Index 0 to 2 of the front portrait; it starts at 0 to match the "H001des" text set in
	/// OnEnable.
	/// </summary>
	int selectedChar=0;
	/// <summary>
	/// Reset in OnDisable, so enabling the panel again plays the intro again.
	/// </summary>
	bool shown;
	public GameObject charConfirm;
	public UILabel charDes;
	public TouchBackground touch;
	void OnEnable(){
		instance = this;
		charDes.text = TextLocalization.Language.text("H001des");
		// A player who confirms without typing still gets a name, such as "Dragoon1001".
		DragoonSave.instance.playerName = "Dragoon" + Random.Range(1001,9999);
		SelectCharacter ();
		AddSwipes ();
	}

	void AddSwipes(){
		// Both swipe axes go to the same handler, subscribed in OnEnable and unsubscribed in
		// OnDisable.
		touch.GestureVertical += OnDragSelect;
		touch.GestureHorizontal += OnDragSelect;
	}

	void OnDisable(){
		shown = false;
		touch.GestureVertical -= OnDragSelect;
		touch.GestureHorizontal -= OnDragSelect;
	}
	public void submit(){
		OnPress(false);
	}
	void OnPress(bool pressed){
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			mySprite.color = Color.white;
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
			// An empty name does nothing. The typed name is kept; offline, the offline alert is
			// shown.
			if(nameInput.value!=null && nameInput.value.Length>0){
				DragoonSave.instance.playerName = nameInput.value;
				if(Application.internetReachability == NetworkReachability.NotReachable){
					parentPanel.SetActive(false);
					DragoonInit.OfflineStart("No internet");
				}else{
					SelectCharacter();
				}
			}
		}
	}

	void SelectCharacter(){
		// Once an opening: the panel is already out of view and the intro has started.
		if(shown)
			return;
		shown = true;
		// Moves the name panel down 10 world units.
		parentPanel.transform.position -= Vector3.up * 10;
		StartCoroutine (ShowCharacters());
	}

	IEnumerator ShowCharacters(){
		// Only portrait 0 starts lit, matching selectedChar.
		characters[1].character.color = Color.gray;
		characters[2].character.color = Color.gray;
		Transform charTrans = characters[0].character.transform;
		float timer = 0;
		Color c = dark.color;
		Vector3 v0 = characters[0].transform.localPosition;
		Vector3 v1 = characters[1].transform.localPosition;
		Vector3 v2 = characters[2].transform.localPosition;
		// At rate 0.8 the intro lasts about 1.25 seconds; the front portrait drops 1 unit in its
		// first half, as timer*2 reaches 1 at 0.5, and the back two drop 6 over all of it.
		Vector3 v0d = v0 - Vector3.up * 1;
		Vector3 v1d = v1-Vector3.up*6;
		Vector3 v2d = v2-Vector3.up*6;
		while(timer<1){
			timer +=Time.deltaTime * 0.8f;
			// The dark overlay turns black and reaches alpha 0.7 while the logo fades out.
			float rgb = Mathf.Lerp (c.r, 0,timer);
			dark.color = new Color (rgb, rgb, rgb, Mathf.Lerp (c.a, 0.7f, timer));
			DragoonInit.instance.logo.color = new Color(1,1,1,Mathf.Lerp (1,0,timer));
			charTrans.localScale = Mathf.Lerp (1,0.8f,timer) * Vector3.one;
			characters[0].rune.color = new Color (1,1,1,Mathf.Lerp (0,1,timer));
			characters[0].transform.localPosition = Vector3.Lerp (v0, v0d, timer*2);
			characters[1].transform.localPosition = Vector3.Lerp(v1,v1d,timer);
			characters[2].transform.localPosition = Vector3.Lerp(v2,v2d,timer);
			yield return null; 
		}
		// Input opens only after the intro, together with the confirm button.
		for (int i=0; i<3; i++) {
			characters[i].activated = true;
		}
		charConfirm.SetActive (true);
	}

	void OnDragSelect(bool right){
		// Swipes wait for the intro and each turn of the carousel, as clicks do.
		if(!characters[selectedChar].activated)
			return;
		int idx = selectedChar;
		// true steps back one index, false forward, wrapping: from 0, true gives -1+3=2; from 2,
		// false gives 3-3=0.
		idx+=right?-1:1;
		if(idx<0){
			idx+=3;
		}
		else if(idx>2){
			idx-=3;
		}
		Select(idx);
	}
	public void Select(int idx){
		if(idx == selectedChar){
			return;
		}
		
		// d of 1 or -2 means the new index is one behind, mod 3 (0 to 2 gives -2), and passes
		// true; -1 or 2 passes false.
		int d = selectedChar - idx;
		StartCoroutine (RotateChar(d == 1 || d == -2));
		// The old front portrait is greyed, drawn behind (order 6 against 7) and loses its rune;
		// the new one is lit and drawn on top.
		characters[selectedChar].character.color = Color.grey;
		characters[selectedChar].character.sortingOrder = 6;
		characters[selectedChar].rune.color = new Color (1,1,1,0f);
		selectedChar = idx;
		characters[selectedChar].character.color = Color.white;
		characters[selectedChar].character.sortingOrder = 7;
		// The key is built from the index: idx 2 gives "H003des".
		charDes.text = TextLocalization.Language.text("H00"+(idx+1).ToString()+"des");
	}

	IEnumerator RotateChar(bool clockwise){
		// Blocks swipes and taps until both phases below have finished.
		for (int i=0; i<3; i++) {
			characters[i].activated = false;
		}

		Vector3[] oriPos = new Vector3[3];
		for (int i=0; i<3; i++) {
			oriPos [i] = characters [i].transform.localPosition;
		}
		Vector3[] oriScale = new Vector3[3];
		for (int i=0; i<3; i++) {
			oriScale[i] = characters[i].character.transform.localScale;
		}

		Transform[] charTrans = new Transform[3];
		for (int i=0; i<3; i++) {
			charTrans [i] = characters [i].character.transform;
		}
		Vector3[] targetPos  = new Vector3[3];
		Vector3[] targetScale = new Vector3[3];
		// With true each portrait i takes the place and scale of i+1, so the new choice, one
		// behind, lands where the old front one was; false shifts each to i-1.
		if(clockwise){
			targetPos[0] = oriPos[1];
			targetScale[0] = oriScale[1];
			targetPos[1] = oriPos[2];
			targetScale[1] = oriScale[2];
			targetPos[2] = oriPos[0];
			targetScale[2] = oriScale[0];
		}else{
			targetPos[0] = oriPos[2];
			targetScale[0] = oriScale[2];
			targetPos[1] = oriPos[0];
			targetScale[1] = oriScale[0];
			targetPos[2] = oriPos[1];
			targetScale[2] = oriScale[1];
		}
		
		float timer= 0;
		while(timer<1){
			// Rate 1.4 makes the turn last about 0.71 seconds, then the rune fades in over 0.25
			// seconds.
			timer+=Time.deltaTime * 1.4f;
			for(int i=0;i<3;i++){
				characters[i].transform.localPosition = Vector3.Lerp (oriPos[i],targetPos[i],timer);
				charTrans[i].localScale = Vector3.Lerp(oriScale[i], targetScale[i],timer);
			}
			yield return null;
		}
		timer = 0;
		while(timer<1){
			timer+=Time.deltaTime*4;
			// selectedChar already holds the new index here, as Select updates it right after this
			// coroutine's first yield.
			characters[selectedChar].rune.color = new Color(1,1,1,Mathf.Lerp(0,1,timer));
			yield return null;
		}
		for(int i=0;i<3;i++){
			characters[i].activated = true;
		}
	}

	public void confirmChar(){
		// MenuSequence in DragoonInit later reads this index for the exit animation.
		DragoonSave.instance.selectedChar = selectedChar;
		charConfirm.SetActive (false);
		Loading.Show ();
		switch (DragoonLogin.method) {
		case DragoonLogin.LoginType.Normal:
			ZallaDexLogin.PlayerProfile.login(DragoonSave.instance.playerName,SystemSettings.SettingData.instance.language,selectedChar,loginFinished);
			break;
		case DragoonLogin.LoginType.FB:
			ZallaDexLogin.PlayerProfile.loginFB(SystemSettings.SettingData.instance.language,selectedChar,loginFinished);
			break;
		case DragoonLogin.LoginType.Google:
			ZallaDexLogin.PlayerProfile.loginGoogle(SystemSettings.SettingData.instance.language,selectedChar,loginFinished);
			break;
		default:
			break;
		}
	}
	
	void loginFinished(string error,string message){		
		// Unlike DragoonLogin, errors go to OfflineStart without a prefix.
		if (error != null) {
			Loading.Hide ();
			DragoonInit.OfflineStart(error);
			return;
		}
		ZallaDexLogin.PlayerProfile.getPlayerInfo (playerInfoFinished);

	}
	void playerInfoFinished(string error ,string message){
		if(error!=null){
			Loading.Hide ();
			DragoonInit.OfflineStart(error);
			return;
		}
		DragoonSave.instance.playerName = ZallaDexLogin.PlayerProfile.playerInfo.nick;
		DragoonSave.instance.playerID = ZallaDexLogin.PlayerProfile.playerInfo.pid;
		DragoonSave.instance.fbID = ZallaDexLogin.PlayerProfile.playerInfo.fbID;
		DragoonSave.instance.googleID = ZallaDexLogin.PlayerProfile.playerInfo.googleID;	
		DragoonInit.StartGame();
	}
}
