/*
 * Item shop panel. Refresh shows the chosen item's price, owned count, description and currency
 * icon, and enables buying only when the player can afford it. Buying asks for confirmation and
 * sends a one-unit buy query. On success it charges the price, refreshes and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using ZallaDexLogin;

public class BuyItemTab : MonoBehaviour
{
	public static BuyItemTab instance;
	public UILabel priceLabel;
	public UILabel itemDescription;
	public UILabel ownQty;
	public UISprite gem;
	public UISprite coin;
	public string chosenItem;
	public Collider buyButton;
	public UILabel buttonLabel;
	
	ItemCost price;
	
	/// <summary>
	/// Price cache filled by GetPrice. Once an item is cached, later lookups return that entry
	/// without reading the exchange rates again.
	/// </summary>
	static Dictionary<string, ItemCost> prices = new Dictionary<string, ItemCost>();
	
	public static ItemCost GetPrice(string item)
	{
		if(prices.ContainsKey(item))
		{
			return prices[item];
		}
		
		// The first exchange rate whose target is the item sets its cost. A source of gem means
		// gems and any other source means coins, so from gem, pay 5 gives a cost of 5 gems.
		for(int i = 0; i < ZallaDexLogin.PlayerProfile.ExchangeRate.Length; i++)
		{
			if(item == PlayerProfile.ExchangeRate[i].to)
			{
				prices.Add(item, new ItemCost((PlayerProfile.ExchangeRate[i].from == "gem" ? InGameCurrency.gem : InGameCurrency.coin), PlayerProfile.ExchangeRate[i].pay));
				return prices[item];
			}
		}
		prices.Add(item, default(ItemCost));
		return prices[item];
	}
	
	void Awake()
	{
		instance = this;
	}
	void OnEnable()
	{
		Refresh();
	}
	public virtual void Refresh()
	{
		price = GetPrice(chosenItem);
		
		if(PlayerProfile.ItemList[chosenItem] == null)
		{
			ownQty.text = "0";
		}
		else
		{
			ownQty.text = PlayerProfile.ItemList[chosenItem];
		}
		
		priceLabel.text = price.amount.ToString("N0");
		
		itemDescription.text = TextLocalization.Language.text(chosenItem + "des");
		
		coin.enabled = price.currency == InGameCurrency.coin;
		
		gem.enabled = !coin.enabled;
		
		if(!DragoonSave.canAfford(price))
		{
			buyButton.enabled = false;
			buttonLabel.text = TextLocalization.Language.text(coin.enabled ? "lowCoin" : "lowGem");
		}
		else
		{
			buyButton.enabled = true;
			buttonLabel.text = TextLocalization.Language.text("buy");
		}
		
	}
	
	public void OnTransactionCompleted(string error, string message)
	{
		Loading.Hide();
		if(error == null)
		{
			// Charges the price found by the last Refresh, then refreshes so the owned count and
			// the affordability check update.
			DragoonSave.pay(price);
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Coin");
			Refresh();
			DragoonSave.save();
		}
	}
	
	public virtual void confirmBuy()
	{
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuy"), price, OnDialogue);
	}
	
	void OnDialogue(bool result)
	{
		if(result)
		{
			Loading.Show();
			PlayerProfile.itemQuery(new ItemQuery(ItemAction.buy, chosenItem, 1), OnTransactionCompleted);
		}
	}
}
