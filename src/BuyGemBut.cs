/*
 * Gem pack button. On start it uses the store price for its sku when that price is longer than one
 * character. On release it marks itself chosen and passes its sku and price to the gem tab.
 */
using UnityEngine;
using ZallaDexLogin;
using DarkTonic.MasterAudio;

public class BuyGemBut : MonoBehaviour
{
	public string sku;
	public string priceString = string.Empty;
	[HideInInspector]
	public UISprite mySprite;
	static BuyGemBut lastButt;
	void Start()
	{
		mySprite = GetComponent<UISprite>();
		string price = ZalladexIAP.IapController.instance.getPriceString(sku);
		if(price.Length > 1)
		{
			priceString = price;
		}
	}
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			if(lastButt != null)
			{
				lastButt.mySprite.color = Color.white;
			}
			mySprite.color = Color.gray;
		}
		else
		{
			MasterAudio.PlaySoundAndForget("Click");
			lastButt = this;
			BuyGemTab.instance.priceLabel.text = priceString;
			BuyGemTab.instance.sku = sku;
		}
	}
}
