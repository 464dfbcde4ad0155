/*
 * Reuses the shop tab to use owned items. Refresh shows the chosen item's count and enables the
 * use button only if at least one is owned. CONSUM008C is sent to the server and refills erg1 to
 * its maximum. Other items are only marked in use locally in items. CONSUM002A and CONSUM002C
 * cancel each other.
 */
using UnityEngine;
using System.Collections.Generic;
using ZallaDexLogin;

public class UseItemTab : BuyItemTab {
	public static UseItemTab instance;
	
	[HideInInspector]public UseItemBut activeButton;
	[HideInInspector]public List<string> items;
	public UseItemBut CONSUM002A, CONSUM002C;
	
	void Awake(){
		instance = this;
	}
	
	void OnEnable(){
		Refresh();
		// The in-use list starts empty each time the tab is enabled.
		items = new List<string>();
	}
	
	bool inited;
	UISprite buttonSprite;
	public override void Refresh(){
		if(!inited){
			// The button's sprite is cached on the first Refresh.
			buttonSprite = buyButton.GetComponent<UISprite>();
			inited = true;
		}
		itemDescription.text = TextLocalization.Language.text(chosenItem + "des");
		// A missing entry and a count of 0 both show "0" and disable the button.
		if(PlayerProfile.ItemList[chosenItem] == null || PlayerProfile.ItemList[chosenItem].AsInt == 0){
			ownQty.text = "0";
			buyButton.enabled = false;
			buttonSprite.color = Color.gray;
			buttonLabel.text = TextLocalization.Language.text("noItem");
		}else{
			ownQty.text = PlayerProfile.ItemList[chosenItem];
			buyButton.enabled = true;
			buttonSprite.color = Color.white;
			buttonLabel.text = TextLocalization.Language.text("useItem");
		}
	}
	
	public override void confirmBuy(){
		// Items already marked in use are ignored.
		if(items.Contains(chosenItem))
			return;
		// A CONSUM008C refill is refused while erg1 is already full.
		if(chosenItem == "CONSUM008C" && DragoonSave.instance.erg1 >= DragoonSave.instance.erg1max){
			TextEffect.Notice(TextLocalization.Language.text("ergFull"));
			return;
		}
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmUse"),OnConfirm);
	}
	void OnConfirm(bool result){
		if(result){
			if(chosenItem == "CONSUM008C"){
				Loading.Show();
				PlayerProfile.itemQuery(new ItemQuery(ItemAction.use, chosenItem,1), OnItemUsed);
			}else{
				if(chosenItem == "CONSUM002A"){
					// Choosing one of the pair clears the other's label and list entry.
					CONSUM002C.inUse.enabled = false;	
					items.Remove("CONSUM002C");
				}else if(chosenItem == "CONSUM002C"){
					CONSUM002A.inUse.enabled = false;
					items.Remove("CONSUM002A");
				}
				// activeButton is set by the button release that chose this item.
				activeButton.inUse.enabled = true;
				if(!items.Contains(chosenItem))
					items.Add(chosenItem);
			}
		}
	}
	void OnItemUsed(string error, string message){
		Loading.Hide();
		if(error == null){
			// On success erg1 is set to its maximum locally and the tab redraws.
			DragoonSave.instance.erg1 = DragoonSave.instance.erg1max;
			Refresh();
		}
	}
}
