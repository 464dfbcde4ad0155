/*
 * Shows price, duration and description for the building type chosen in the purchase tab and
 * drives its purchase. Refresh caches the requirement row and cost. confirmBuy checks currency,
 * the one-per-farm rule and CanBuild before asking for confirmation, then hands the type to
 * BuildController.BuyBuilding, whose success callback calls PayCost with the cached cost.
 */
using UnityEngine;
using TextLocalization;

public class BuyBuildingTab : MonoBehaviour
{
	public static BuyBuildingTab instance;
	
	public UILabel priceLabel;
	public UILabel timeLabel;
	public UILabel itemDescription;
	
	public string chosenItem;
	int BrIDX;
	/// <summary>
	/// The cost computed by the last Refresh; PayCost charges this exact value, so it must match
	/// the item the player confirmed.
	/// </summary>
	ItemCost cost;
	
	void Awake()
	{
		instance = this;
	}
	void OnEnable()
	{
		Refresh();
	}
	
	public void Refresh()
	{
		// Looks up the rank-1 row for the chosen type; an unknown type falls back to row 0.
		BrIDX = GetBrIDX(chosenItem);
		// Same mapping as CostAt: "gem" becomes gem, anything else becomes coin.
		cost = new ItemCost((string)ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["currency"]=="gem"?InGameCurrency.gem:InGameCurrency.coin, ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["price"].AsInt);
		// "N0" groups digits with no decimals, so 12500 shows as 12,500 in an English culture.
		priceLabel.text = ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["price"].AsInt.ToString("N0");
		timeLabel.text = Language.duration(ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["buildSec"].AsInt);
		itemDescription.text = Language.text(chosenItem + "des");
	}
	
	int GetBrIDX(string type)
	{
		for (int i=0; i<ZallaDexLogin.PlayerProfile.BuildReq["array"].Count; i++)
			if ((string)ZallaDexLogin.PlayerProfile.BuildReq["array"][i]["type"]==type && ZallaDexLogin.PlayerProfile.BuildReq["array"][i]["rank"].AsInt==1)
				return i;
		// Returns the first row instead of -1, so Refresh never indexes out of range.
		return 0;
	}
	
	public void confirmBuy()
	{
		if (!SaveData.canAfford(cost))
		{
			var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
			var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
			                               new TextScaleTween   (0.3f, 1f, 3.8f),
			                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
			var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
			TextEffect.PlayAndForget(cost.currency==InGameCurrency.gem?Language.text("cannotAffordGem"):Language.text("cannotAfford"),120,screenPos, intro,0.7f, outro);
		}
		else
		{
			// Can only has one of these buildings per farm
			if (chosenItem=="BD04"||chosenItem=="BD05"||chosenItem=="BD06"||chosenItem=="BD07")
				for (int i = 0; i<ZallaDexLogin.PlayerProfile.BuildList.Length; i++)
				{
					if (ZallaDexLogin.PlayerProfile.BuildList[i].type == chosenItem)
					{
						var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
						var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
						                               new TextScaleTween   (0.3f, 1f, 3.8f),
						                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
						var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
						TextEffect.PlayAndForget(Language.text("oneOnly"),120,screenPos, intro,0.7f, outro);
						return;
					}
				}
			
			if (!BuildController.CanBuild(BrIDX))
			{
				var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
				var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
				                               new TextScaleTween   (0.3f, 1f, 3.8f),
				                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
				var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
				TextEffect.PlayAndForget(Language.text("reqNotMet"),120,screenPos, intro,0.7f, outro);
				return;
			}
			
			ConfirmationWindow.Create(Language.text("confirmBuy"),cost, OnDialogue);
		}
	}
	
	/// <summary>
	/// Called by BuildController once the server has accepted the purchase.
	/// </summary>
	public void PayCost()
	{
		SaveData.pay(cost);
	}
	
	void OnDialogue(bool result)
	{
		if (result)
			BuildController.instance.BuyBuilding(chosenItem);
	}
}
