/*
 * Selects an item in the use-item tab. Pressing grays this button and restores the last selected
 * one. Releasing makes it the tab's active button and chosen item, then redraws the tab. lastButt
 * is shared by all buttons.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class UseItemBut : MonoBehaviour {
	public UILabel inUse;
	public string item;
	[HideInInspector]public UISprite mySprite;
	
	static UseItemBut lastButt;
	
	void OnEnable(){inUse.enabled = false;}
	
	void Start(){
		mySprite = GetComponent<UISprite>();
	}
	
	void OnPress(bool pressed){
		if(pressed){
			if(lastButt != null){
				lastButt.mySprite.color = Color.white;
			}
			mySprite.color = Color.gray;
		}else{
			MasterAudio.PlaySoundAndForget("Click", 1);
			lastButt = this;
			UseItemTab.instance.activeButton = this;
			UseItemTab.instance.chosenItem = item;
			UseItemTab.instance.Refresh();
		}
	}
}
