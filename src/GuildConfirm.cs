/*
 * A button that greys while pressed and, on release, plays the click and asks the guild screen to
 * confirm or buy the browsed hero.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using ZallaDexLogin;
using GameSecurity;

public class GuildConfirm : MonoBehaviour {
	UISprite mySprite;
	
	void Start () {
		mySprite = GetComponent<UISprite> ();
	}
	
	void OnPress (bool pressed) {
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			mySprite.color = Color.white;
			MasterAudio.PlaySoundAndForget ("Click");
			
			Guild.instance.confirmChar ();
		}
	}
}
