/*
 * Gem purchase panel. confirmBuy shows a preparing notice when online and starts a store purchase
 * for the chosen sku. OnTransactionCompleted reads the pack size from the reply and credits gems
 * for the known packs.
 */
using UnityEngine;
using System;
using ZalladexIAP;
using ZallaDexLogin;

public class BuyGemTab : MonoBehaviour
{
	public static BuyGemTab instance;
	public UILabel priceLabel;
	public string sku;

	void Awake()
	{
		instance = this;
		string price = ZalladexIAP.IapController.instance.getPriceString(sku);
		if(price.Length > 1)
		{
			priceLabel.text = price;
		}

	}
	
	public static void OnTransactionCompleted(string error, string message)
	{
		if(error == null)
		{
			bool SuccessOne = false;
			// When the reply has at least three dot-separated parts, the third is taken as the
			// pack size, so a.b.60 yields 60. A reply with fewer parts is compared whole.
			string[] messageSplit = message.Split(new char[]{'.'});
			if(messageSplit.Length > 2)
			{
				message = messageSplit[2];
			}

			// Some packs credit more gems than their size: 300 gives 330, 600 gives 720 and 850
			// gives 1275. Any other size credits nothing and shows no notice.
			if(message == "10")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 10);
			}
			else if(message == "60")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 60);
			}
			else if(message == "120")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 120);
			}
			else if(message == "300")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 330);
			}
			else if(message == "600")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 720);
			}
			else if(message == "850")
			{
				SuccessOne = true;
				DragoonSave.earnCurrency(InGameCurrency.gem, 1275);
			}

			if(SuccessOne)
			{
				DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Get");
				TextEffect.Notice(TextLocalization.Language.text("earn")+"[0000D4]" + message + "[-] " + TextLocalization.Language.text("gem"));
			}
		}
	}

	public void confirmBuy()
	{
		// The notice appears only when a network is reachable, but the purchase starts either way.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			TextEffect.PlayOnQueueAndForget("Preparing to Purchase", 80, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), 
			                         new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), 
			                                               new TextScaleTween(0.3f, 1, 3.8f), 
			                                               new TextPositionTween(new Vector3(0,50), Vector3.zero, 3.8f)), 
			                         0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
		}
		ZalladexIAP.IapController.instance.buy(sku);
	}
}
