/*
 * Draws the hero training screen and buys upgrades. Indices 0 to 2 are base stats and 3 and up are
 * skills. OnEnable recomputes the sprites, levels, description, price and button state from
 * DragoonSave. It is called again after every selection change and purchase. Train asks for
 * confirmation. A confirmed purchase goes to the server, and the price is deducted locally only on
 * success.
 */
using UnityEngine;

using ZallaDexLogin;
using DarkTonic.MasterAudio;

public class TrainingGround : MonoBehaviour {
	public static TrainingGround instance;
	
	public UILabel priceLabel, desLabel;
	public int selectedElement;
	public UISprite[] elementSprite = new UISprite[3];
	public UILabel[] elementLvlLabel = new UILabel[3];
	public UISprite buyButton;
	public UILabel buyButtonLabel;
	
	ItemCost upgradePrice = new ItemCost(InGameCurrency.coin,100);
	
	void Awake(){
		instance = this;
	}
	void OnEnable(){
		for(int i = 0; i < 6; i++){
			// Writes sprite names for slots 3 to 8, so elementSprite needs at least nine entries.
			// For character 0 and skill 2 the name is "C1S02".
			elementSprite[i+3].spriteName = "C" + (DragoonSave.instance.selectedChar + 1).ToString() + 'S' + DragoonSave.instance.selectedChar.ToString() + i.ToString();
		}
		
		for(int i = 0; i < elementSprite.Length; i++){
			elementSprite[i].color = selectedElement == i ? Color.white : Color.grey;
			// elementLvlLabel must be at least as long as elementSprite.
			elementLvlLabel[i].text = "Lv " + (i < 3 ? DragoonSave.CurrentHero.stats[i] : DragoonSave.CurrentHero.skill[i-3]).ToString();
		}
		
		switch(selectedElement){
		case 0:
			desLabel.text = TextLocalization.Language.text("bulletFireDes");
			break;
		case 1:
			desLabel.text = TextLocalization.Language.text("bulletWaterDes");
			break;
		case 2:
			desLabel.text = TextLocalization.Language.text("bulletWindDes");
			break;
		default:
			// The skill description key also ends with the current skill level, so the text
			// changes as the skill ranks up.
			desLabel.text = TextLocalization.Language.text('C'+(DragoonSave.instance.selectedChar+1).ToString()+'S'+DragoonSave.instance.selectedChar.ToString()+(selectedElement-3).ToString()+DragoonSave.CurrentHero.skill[selectedElement-3].ToString());
			break;
		}
		
		// A stat at level 4 costs 4*100+100 = 500 coins. A skill at rank 2 costs (2+1)*1000 =
		// 3000.
		upgradePrice.amount = (selectedElement < 3 ? DragoonSave.CurrentHero.stats[selectedElement] * 100 + 100 : (DragoonSave.CurrentHero.skill[selectedElement - 3]+1) * 1000);
		priceLabel.text = upgradePrice.amount.ToString("N0");
		
		// Caps are 12 for skills and 50 for stats.
		if(selectedElement > 2 ? DragoonSave.CurrentHero.skill[selectedElement-3] >= 12 : DragoonSave.CurrentHero.stats[selectedElement] >= 50){
			buyButton.collider.enabled = false;
			buyButton.color = Color.gray;
			buyButtonLabel.text = TextLocalization.Language.text("maxRank");
			priceLabel.text = "--";
		}else if(selectedElement > 2 || DragoonSave.instance.level >= DragoonSave.CurrentHero.stats[selectedElement]){
			if(DragoonSave.canAfford(upgradePrice)){
				buyButton.collider.enabled = true;
				buyButton.color = Color.white;
				buyButtonLabel.text = TextLocalization.Language.text("train");
			}else{
				buyButton.collider.enabled = false;
				buyButton.color = Color.gray;
				buyButtonLabel.text = TextLocalization.Language.text("lowCoin");
			}
		}else{
			buyButton.collider.enabled = false;
			buyButton.color = Color.gray;
			buyButtonLabel.text = TextLocalization.Language.text("lowLvl");
		}
	}
	
	public void SelectElement(int element){
		if(selectedElement == element)
			return;
		
		selectedElement = element;
		OnEnable();
	}
	
	public void Train(){
		if(!DragoonSave.canAfford(upgradePrice))
			return;
		
		// upgradePrice was set by the last OnEnable, so the confirmed price matches the one shown.
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmTrain"),upgradePrice,OnConfirmTrain);
	}
	void OnConfirmTrain(bool confirm){
		if(confirm){
			Loading.Show();
			// Stat indices go to the server unchanged, while skill indices are shifted by 3, so
			// element 3 is sent as 6.
			PlayerProfile.buyHeroStats(DragoonSave.CurrentHero.id, selectedElement < 3 ? selectedElement : selectedElement+3, upgradePrice.amount, OnStatsBought);
		}
	}
	void OnStatsBought(string error, string message){
		Loading.Hide();
		if(error == null){
			MasterAudio.PlaySoundAndForget("Buff", 1);
			DragoonSave.pay(upgradePrice);
			OnEnable();
		}
	}
}
