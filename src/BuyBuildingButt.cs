/*
 * Picks a building type in the purchase tab: pressing greys the sprite, and releasing restores it,
 * stores the type and refreshes the tab.
 */
using UnityEngine;
using TextLocalization;
using DarkTonic.MasterAudio;

public class BuyBuildingButt : MonoBehaviour
{
	public string type;
	
	UISprite mySprite;
	
	void Start () {
		mySprite = GetComponent<UISprite>();
	}

	void OnPress(bool pressed)
	{
		if (pressed)
			mySprite.color = Color.gray;
		else
		{
			MasterAudio.PlaySoundAndForget("Click");
			mySprite.color = Color.white;
			BuyBuildingTab.instance.chosenItem = type;
			BuyBuildingTab.instance.Refresh();
		}
	}
}
