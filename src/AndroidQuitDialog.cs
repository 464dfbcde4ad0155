/*
 * Turns the Android back (Escape) key into a localized quit prompt. SetActive creates one
 * persistent GameObject on its first call and then only toggles it. Update opens a native dialog
 * when the key is released, and the dialog's completion callback quits on YES. The showing flag
 * blocks a second dialog until the first closes.
 */
using UnityEngine;

using UnionAssets.FLE;

public class AndroidQuitDialog : MonoBehaviour {
	public bool activated;
	static AndroidQuitDialog _instance;
	
	public bool showing;
	public static void SetActive(bool on){
		if(_instance == null){
			GameObject g = new GameObject();
			g.name = "Android ESC";
			DontDestroyOnLoad(g);
			_instance = g.AddComponent<AndroidQuitDialog>();
		}
		_instance.activated = on;
	}
	void Update(){
		if(!activated || showing)
			return;
		if(Input.GetKeyUp(KeyCode.Escape)){
			showing = true;
			AndroidDialog dialog = AndroidDialog.Create(TextLocalization.Language.text("quitTitle"), TextLocalization.Language.text("quitMsg"), TextLocalization.Language.text("quitYes"), TextLocalization.Language.text("quitNo"));
			dialog.addEventListener("complete", onDiagClose);
		}
	}
	void onDiagClose(CEvent e){
		(e.dispatcher as AndroidDialog).removeEventListener("complete", onDiagClose);
		
		// Any result other than YES, NO included, falls through to clearing showing so Escape
		// works again.
		switch ((int) e.data) {
			case (int) AndroidDialogResult.YES:
				Application.Quit();
				break;
			
			case (int) AndroidDialogResult.NO:
				break;
		}
		
		showing = false;
	}
}
