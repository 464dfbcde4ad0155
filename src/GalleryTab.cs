/*
 * On each enable, lights every gallery button whose item has an entry in the player's gallery
 * list. Select shows a pet's localized description.
 */
using UnityEngine;
using ZallaDexLogin;

public class GalleryTab : MonoBehaviour {
	public static GalleryTab instance;
	
	public GalleryButton[] buttons = new GalleryButton[30];
	
	public UILabel desLabel;
	
	void Awake () {
		desLabel.text = string.Empty;
		instance = this;
	}
	void OnEnable () {
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].Toggle (PlayerProfile.GalleryList [buttons [i].item] != null);
		}
	}
	public void Select (string pet) {
		// The description key is the pet code followed by "des".
		desLabel.text = TextLocalization.Language.text (pet + "des");
	}
}
