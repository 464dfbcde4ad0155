/*
 * Coin purchase panel. After confirmation it asks the server to exchange the selected gem cost for
 * coins, then deducts the gems and credits the coin amount from the reply.
 */
using UnityEngine;
using ZallaDexLogin;

public class BuyCoinTab : MonoBehaviour
{
	public static BuyCoinTab instance;
	public UILabel priceLabel;
	public int gemCost;
	
	void Awake()
	{
		instance = this;
		priceLabel.text = gemCost.ToString("N0");
	}
	
	public static void OnTransactionCompleted(string error, string message)
	{
		Loading.Hide();
		
		if(error == null)
		{
			// Gems are charged from instance.gemCost as it is when the reply arrives. The reply
			// message is parsed as the number of coins to credit.
			DragoonSave.pay(new ItemCost(InGameCurrency.gem, instance.gemCost));
			DragoonSave.earnCurrency(InGameCurrency.coin, int.Parse(message));
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Coin");
			TextEffect.Notice(TextLocalization.Language.text("earn")+"[0000D4]" + message + "[-] " + TextLocalization.Language.text("coin"));
		}
	}
	
	public void confirmBuy()
	{
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuy"), OnDialogue);
	}
	
	void OnDialogue(bool result)
	{
		if(result)
		{
			Loading.Show();
			ZallaDexLogin.PlayerProfile.currencyExchange("gem", "coin", gemCost, OnTransactionCompleted);
		}
	}
}
