using UnityEngine;
using ZallaDexLogin;
using DarkTonic.MasterAudio;

/// <summary>
/// Language choice button; lang is passed as-is to the settings panel.
/// </summary>
public class LanguageButton : MonoBehaviour {
	public string lang;
	
	UISprite mySprite;
	
	void Start () {
		mySprite = GetComponent<UISprite> ();
	}
	
	void OnPress (bool pressed) {
		if (pressed) {
			// Release plays the click and applies the language, whose button chooseLanguage turns white.
			mySprite.color = Color.grey;
		} else {
			MasterAudio.PlaySoundAndForget ("Click");
			SysSettingPanel.instance.chooseLanguage (lang);
		}
		
	}
}
