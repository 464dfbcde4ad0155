/*
 * One gallery entry. Once Toggle unlocks it, it darkens while pressed and shows its item's
 * description on release. A locked entry is drawn black and ignores presses.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using ZallaDexLogin;

public class GalleryButton : MonoBehaviour {
	
	public string item;
	public UI2DSprite itemSprite;
	
	UISprite mySprite;
	bool activated;

	public void Toggle (bool on) {
		activated = on;
		itemSprite.color = on ? Color.white : Color.black;
	}
	
	void Start () {
		mySprite = GetComponent<UISprite> ();
	}
	
	void OnPress (bool pressed) {
		if (!activated) {
			return;
		}
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			MasterAudio.PlaySoundAndForget ("Click");
			mySprite.color = Color.white;
			GalleryTab.instance.Select (item);
		}
	}
}
