/*
 * A shop button that buys one feed item for coins. It reads the price from the feed config in
 * Start. Releasing the button either asks for confirmation or shows a red "cannot afford" text.
 * Confirming adds the feed, deducts the coins locally and reports the spend to the profile
 * service.
 */
using UnityEngine;
using SimpleJSON;
using DarkTonic.MasterAudio;

public class BuyFeedButton : MBehaviour {
	public string feedID;
	private UISprite mySprite;
	private ItemCost myCost;
	void Start(){
		mySprite = GetComponent<UISprite>();
		// The price is read once, so a config change after Start has no effect until the component
		// starts again.
		myCost = new ItemCost(InGameCurrency.coin, ShephardConfig.FeedCfg[feedID]["price"].AsInt);
	}
	/// <summary>
	/// Pressing only tints the sprite grey; the purchase logic runs on release, which also restores
	/// white.
	/// </summary>
	void OnPress(bool pressed){
		if(pressed){
    		mySprite.color = Color.gray;
    	}else{
    		mySprite.color = Color.white;
    		MasterAudio.PlaySoundAndForget("Click");
    		if(SaveData.canAfford(myCost)){
    			ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuy"), myCost, OnDialogue);
    		} else {
    			TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("cannotAfford"), 120,
                    new Vector3(0.5f * Screen.width, 0.8f *Screen.height), 
                    new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f),
                                        new TextScaleTween(0.3f, 1f, 3.8f),
                                        new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 3.8f)),
                    0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
    		}
    	}
	}
	private void OnDialogue(bool result){
		if(result){
			// The new feed takes its numeric id from the same config entry, before the cost is
			// paid.
			SheepSpawner.AddFeed(feedID).id = ShephardConfig.FeedCfg[feedID]["id"].AsInt;
			
			SaveData.pay(myCost);
			ZallaDexLogin.PlayerProfile.statsQuery(new ZallaDexLogin.StatsQuery(ZallaDexLogin.StatsAction.spend, "coin", myCost.amount), new ZallaDexLogin.ZallaDexProfileCallback(onCoinSpent));
		}
	}

    private void onCoinSpent(string error, string message)
    {
        if (error != null)
        {
            return;
        }
    }
}
