/*
 * A button that buys a newborn sheep in one of three ways, chosen by type. The gem type costs 10
 * gems or one G ticket, coin400 costs 400 coins or one C ticket, and any other type costs 1200
 * coins. OnEnable, through checkTicket, decides whether a ticket will be used. On release the
 * button checks ranch space and affordability, and confirming asks the profile service to draw a
 * pet. Only a successful onPetDrawn spawns, saves and pays for the sheep locally, advances the
 * tutorial and writes the save. A static building bonus is also exposed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using SimpleJSON;

public class BuySheepButton : MonoBehaviour {
	public GameObject observePanel;
    public UILabel myLabel;
    public BuySheepEnum type;
    public enum BuySheepEnum
    {
        coin400,
        coin5k,
        gem
    }
    public UISprite mySprite;
    public UILabel couponCount;
    /// <summary>
    /// Set by checkTicket and read by OnPress, OnDialogue and onPetDrawn, so one ticket decision
    /// drives the affordability check, the server charge and the local payment.
    /// </summary>
    private bool useTicket;
    /// <summary>
    /// Static cache shared by all instances. A value below zero means it has not been computed yet,
    /// so BuildingBonus recomputes it on the next read.
    /// </summary>
    private static float bonus = -1;
	// Use this for initialization
	void Start () {
        // Each instance's Start clears the shared cache, which forces a recompute on the next
        // BuildingBonus read.
        bonus = -1;
	}
    void OnEnable()
    {
        checkTicket();
		// Enabling the coin400 button while the tutorial is at stage 3 moves it to stage 4.
		if(type == BuySheepEnum.coin400 && SaveData.instance.tutorialStage == 3){
			SaveData.SetTutorialStage(4);
			ShepherdTutorial.instance.Load(4);
		}
    }    
    /// <summary>
    /// Tickets are considered only for gem (ticketG) and coin400 (ticketC). With at least one
    /// ticket, the button shows the ticket label and the remaining count; otherwise it shows the
    /// buy label and an empty count. Any other type never uses a ticket and leaves couponCount
    /// untouched.
    /// </summary>
    private void checkTicket()
    {
        if (type == BuySheepEnum.gem)
        {
            if (SaveData.instance.ticketG > 0)
            {
                useTicket = true;
                myLabel.text = TextLocalization.Language.text("useTicket");
                couponCount.text = TextLocalization.Language.text("tickG") + "：" + SaveData.instance.ticketG;
            }
            else
            {
                useTicket = false;
                myLabel.text = TextLocalization.Language.text("buy");
                couponCount.text = string.Empty;
            }
        }
        else if (type == BuySheepEnum.coin400)
        {
            if (SaveData.instance.ticketC > 0)
            {
                useTicket = true;
                myLabel.text = TextLocalization.Language.text("useTicket");
                couponCount.text = TextLocalization.Language.text("tickC") + "：" + SaveData.instance.ticketC;
            }
            else
            {
                useTicket = false;
                myLabel.text = TextLocalization.Language.text("buy");
                couponCount.text = string.Empty;
            }
        }
        else
        {
            useTicket = false;
            myLabel.text = TextLocalization.Language.text("buy");
        }
    }
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            mySprite.color = Color.gray;
        }
        else
        {
            mySprite.color = Color.white;
            MasterAudio.PlaySoundAndForget("Click");
            // A full ranch blocks every purchase type before any cost is checked.
            if (Sheep.RanchFull)
            {    
                TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("tooManySheep"), 120,
                    new Vector3(0.5f * Screen.width, 0.8f * Screen.height),
                    new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f),
                                        new TextScaleTween(0.3f, 1f, 3.8f),
                                        new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 3.8f)),
                    0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
            }
            else
            {
                if (type == BuySheepEnum.gem)
                {
                    // A held ticket skips the currency check, so a player with 0 gems and one G
                    // ticket still reaches the confirmation.
                    if (useTicket || SaveData.canAfford(new ItemCost(InGameCurrency.gem, 10)))
                        ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuySheep"), OnDialogue);
                    else
                        TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("cannotAffordGem"), 120,
                            new Vector3(0.5f * Screen.width, 0.8f * Screen.height),
                            new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f),
                                                new TextScaleTween(0.3f, 1f, 3.8f),
                                                new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 3.8f)),
                            0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
                }
                else if (type == BuySheepEnum.coin400)
                {
                    if (useTicket || SaveData.canAfford(new ItemCost(InGameCurrency.coin, 400)))
                        ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuySheep"), OnDialogue);
                    else
                        TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("cannotAfford"), 120,
                            new Vector3(0.5f * Screen.width, 0.8f * Screen.height),
                            new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f),
                                                new TextScaleTween(0.3f, 1f, 3.8f),
                                                new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 3.8f)),
                            0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
                }
                else
                {
                    if (useTicket || SaveData.canAfford(new ItemCost(InGameCurrency.coin, 1200)))
                        ConfirmationWindow.Create(TextLocalization.Language.text("confirmBuySheep"), OnDialogue);
                    else
                        TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("cannotAfford"), 120,
                            new Vector3(0.5f * Screen.width, 0.8f * Screen.height),
                            new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f),
                                                new TextScaleTween(0.3f, 1f, 3.8f),
                                                new TextPositionTween(new Vector3(0f, 50f), Vector3.zero, 3.8f)),
                            0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
                }
            }
        }
	}
	/// <summary>
	/// Only starts the server draw, passing the same charge the local check used: one ticket, 10
	/// gems, 400 coins or 1200 coins. The loading overlay stays up until onPetDrawn hides it.
	/// </summary>
	private void OnDialogue(bool result){
		if(result){
            if (type == BuySheepEnum.gem)
            {
                if (useTicket)
                    ZallaDexLogin.PlayerProfile.drawPet(ShephardInit.versionCode, "tickG", 1, 1, new ZallaDexLogin.ZallaDexProfileCallback(onPetDrawn));
                else
                    ZallaDexLogin.PlayerProfile.drawPet(ShephardInit.versionCode, "gem", 10, 1, new ZallaDexLogin.ZallaDexProfileCallback(onPetDrawn));
                Loading.Show();
            }
            else if (type == BuySheepEnum.coin400)
            {
                if (useTicket)
                    ZallaDexLogin.PlayerProfile.drawPet(ShephardInit.versionCode, "tickC", 1, 1, new ZallaDexLogin.ZallaDexProfileCallback(onPetDrawn));
                else
                    ZallaDexLogin.PlayerProfile.drawPet(ShephardInit.versionCode, "coin", 400, 1, new ZallaDexLogin.ZallaDexProfileCallback(onPetDrawn));
                Loading.Show();
            }
            else
            {
                ZallaDexLogin.PlayerProfile.drawPet(ShephardInit.versionCode, "coin", 1200, 1, new ZallaDexLogin.ZallaDexProfileCallback(onPetDrawn));
                Loading.Show();
            }
		}
	}
    /// <summary>
    /// The overlay is hidden first so it also clears on error. On error nothing is spawned or paid.
    /// </summary>
    private void onPetDrawn(string error, string message)
    {
        Loading.Hide();
        if (error != null)
        {
            return;
        }
        // The drawn pet's type selects a sheep config entry whose "child" value is spawned, and
        // the server's pet id is stored with the new sheep.
        Sheep newborn = SheepSpawner.AddSheep(ShephardConfig.SheepCfg[ZallaDexLogin.PlayerProfile.LastPet.type]["child"]);
        SaveData.instance.AddSheep(newborn, ZallaDexLogin.PlayerProfile.LastPet.id);
        ObservePanel.subject = newborn;
        OpenPanelButton.Open(observePanel); 
		
		// The local payment repeats the branch taken in OnDialogue, using the same useTicket
		// value.
		if(type == BuySheepEnum.gem){
			if(useTicket){
				SaveData.pay(new ItemCost(InGameCurrency.tickG, 1));
	    	}else{
	    		SaveData.pay(new ItemCost(InGameCurrency.gem, 10));
	    	}
	    }else if(type == BuySheepEnum.coin400){
	    	if(useTicket){
				SaveData.pay(new ItemCost(InGameCurrency.tickC, 1));
	    	}else{
	    		SaveData.pay(new ItemCost(InGameCurrency.coin, 400));
	    	}
	    }else{
	    	SaveData.pay(new ItemCost(InGameCurrency.coin, 1200));
	    }     
		// These are separate checks: stage 0 goes to 1, 4 to 5 and 8 to 9. Each target stage is
		// not tested afterwards, so at most one advance happens per purchase.
		if(SaveData.instance.tutorialStage == 0){
			SaveData.SetTutorialStage(1);
			ShepherdTutorial.instance.Load(1);
		}
		if(SaveData.instance.tutorialStage == 4){
			SaveData.SetTutorialStage(5);
			ShepherdTutorial.instance.Load(5);
		}
		if(SaveData.instance.tutorialStage == 8){
			SaveData.SetTutorialStage(9);
			ShepherdTutorial.instance.Load(9);
		}
        // Runs after the sheep and payment are recorded. checkTicket then relabels the button in
        // case the last ticket was just spent.
        FarmController.instance.UpdateLocalNotifications();
        SaveData.save();
        checkTicket();
    }
    /// <summary>
    /// Computed lazily on the first read after the cache was cleared.
    /// </summary>
    public static float BuildingBonus {
        get
        {
            if (bonus < 0)
                UpdateBonus();
            return bonus;
        }
    }
    /// <summary>
    /// Scans the profile's building list for the first BD05 entry, giving 0.015 per rank plus
    /// 0.015; for example, rank 2 gives 0.045. The result is 0 when no such building exists.
    /// </summary>
    public static void UpdateBonus()
    {
        bonus = 0f;
        for (int i = 0; i < ZallaDexLogin.PlayerProfile.BuildList.Length; ++i)
        {
            if (ZallaDexLogin.PlayerProfile.BuildList[i].type == "BD05")
            {
                bonus = ZallaDexLogin.PlayerProfile.BuildList[i].rank * 0.015f + 0.015f;
                break;
            }
        }
    }
}
