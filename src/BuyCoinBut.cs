/*
 * Coin pack button. Pressing greys it and whitens the last chosen button. Releasing plays a click,
 * marks it as chosen and passes its gem cost to the coin tab.
 */
using UnityEngine;
using ZallaDexLogin;
using DarkTonic.MasterAudio;

public class BuyCoinBut : MonoBehaviour
{
	public int gemCost;
	[HideInInspector]
	public UISprite mySprite;
	static BuyCoinBut lastButt;
	void Start()
	{
		mySprite = GetComponent<UISprite>();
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
			BuyCoinTab.instance.priceLabel.text = gemCost.ToString("N0");
			BuyCoinTab.instance.gemCost = gemCost;
		}
	}
}
