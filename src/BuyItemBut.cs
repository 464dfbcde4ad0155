/*
 * Item shop button. Pressing greys it and whitens the last chosen button. Releasing plays a click,
 * makes its item the tab's chosen item and refreshes the tab.
 */
using UnityEngine;

public class BuyItemBut : MonoBehaviour
{
	public string item;
	
	[HideInInspector]
	public UISprite sprite;
	
	static BuyItemBut lastButt;
	
	void Start()
	{
		sprite = GetComponent<UISprite>();
	}
	
	void OnPress(bool pressed)
	{
		
		if(pressed)
		{
			if(lastButt != null)
			{
				lastButt.sprite.color = Color.white;
			}
			sprite.color = Color.gray;
		}
		else
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
			lastButt = this;
			BuyItemTab.instance.chosenItem = item;
			BuyItemTab.instance.Refresh();
		}
	}
}
