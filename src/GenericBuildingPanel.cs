/*
 * Fills an info panel, each time it is enabled, for the building last chosen in BuildController,
 * and routes its buttons back to BuildController. OnEnable picks one sprite from the type code and
 * sets the localized title and text. It shows the enter, barn or breed button by sprite index, and
 * finds the next rank's price and time in BuildReq through GetBrIDX. Demolish, Upgrade, SpeedUp
 * and CxlOperation each open a ConfirmationWindow, and their callbacks call BuildController only
 * when they get true.
 */
using UnityEngine;
using SimpleJSON;

public class GenericBuildingPanel : MonoBehaviour
{
    public UISprite[] buildingSprite = new UISprite[5];
    public UILabel title;
    public UILabel message;
    public UILabel priceLabel;
    public UILabel timeLabel;
	
	private ZallaDexLogin.Build building;
    public string chosenItem;
    /// <summary>
    /// Index in BuildReq["array"] of the requirement entry for the building's next rank, or -1 when
    /// none is listed.
    /// </summary>
    private int BrIDX;
    public GameObject upgradeButton;
    public GameObject destroyButton;
    public GameObject gemSpeedButton;
    public GameObject enterButton;
    public GameObject sheepbarnButton;
    public GameObject breedButton;
	private int spriteID;
	
	/// <summary>
	/// Read once in OnEnable from BuildController; Upgrade tests affordability against this value.
	/// </summary>
	private ItemCost upgradeCost;
    void OnEnable()
    {            
        // The building must be set first, since GetBrIDX reads its type and rank.
        building = BuildController.LastBuilding;
        BrIDX = GetBrIDX();
        upgradeCost = BuildController.UpgradeCost;
		
		// Characters three and four of the type code are parsed as a number, less two: a type
		// ending in "05" gives sprite index 3. A code shorter than four characters, or one that is
		// not numeric there, throws.
		spriteID = int.Parse(building.type.Substring(2,2))-2; //get sprite index		
		for (int i =0; i < buildingSprite.Length; i++)
		{
			buildingSprite[i].enabled = (i == spriteID); //show correct sprite
		}
		
		// The message key is the type plus the current rank, so each rank can have its own text;
		// the title key is the type alone.
		message.text = TextLocalization.Language.text(building.type + building.rank);
        title.text = TextLocalization.Language.text(building.type);		

        // The sprite index also picks the extra buttons: enter for 0, 6, 7 or 9, the barn button
        // for 1 and breed for 8.
        enterButton.SetActive((spriteID == 0 || spriteID == 6 || spriteID == 7 || spriteID == 9));
        sheepbarnButton.SetActive((spriteID == 1));
        breedButton.SetActive((spriteID == 8));

		//upgrade price and time box --
        if (BrIDX > -1)
        {
            // The price is formatted with group separators, e.g. 12500 shows as "12,500" in an
            // English culture; the time is the entry's buildSec as a localized duration.
            priceLabel.text = ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["price"].AsInt.ToString("N0");
            timeLabel.text = TextLocalization.Language.duration(ZallaDexLogin.PlayerProfile.BuildReq["array"][BrIDX]["buildSec"].AsInt);
			
            //completed = destroy & upgrade | upgrading = gemspeed up
            if (building.status == 1)
            {
                upgradeButton.SetActive(true);
                destroyButton.SetActive(true);
                gemSpeedButton.SetActive(false);
            }
            else
            {
                upgradeButton.SetActive(false);
                destroyButton.SetActive(false);
                gemSpeedButton.SetActive(true);
            }
        }
        else
        {
            // With no next-rank entry the building cannot be upgraded, but it can still be
            // demolished whatever its status.
            priceLabel.text = "--";
            timeLabel.text = "--";
            upgradeButton.SetActive(false);
            destroyButton.SetActive(true);
            gemSpeedButton.SetActive(false);
        }
    }

    /// <summary>
    /// Linear search for the first BuildReq entry with the same type and a rank one above the
    /// building's; a rank 2 building matches the rank 3 entry of its type. Returns -1 when none
    /// matches.
    /// </summary>
    private int GetBrIDX()
    {
        for (int i = 0; i < ZallaDexLogin.PlayerProfile.BuildReq["array"].Count; i++)
        {
            if ((string)ZallaDexLogin.PlayerProfile.BuildReq["array"][i]["type"] == building.type && ZallaDexLogin.PlayerProfile.BuildReq["array"][i]["rank"].AsInt == (building.rank + 1))
            {
                return i;
            }
        }
        return -1;
    }

    public void Enter()
    {
        BuildController.instance.Reopen();
    }

    public void Demolish()
    {
        if (BuildController.instance.LastOpen == 0 || BuildController.LastBuilding.task != 0) //no access zone OR task going on
        {
            // The refusal floats as red text at half the screen width and 80% of its height,
            // fading and scaling in over 3.8 seconds and then fading out.
            TextEffect.PlayAndForget(TextLocalization.Language.text("cannotDestroy"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            ConfirmationWindow.Create(TextLocalization.Language.text("confirmDemolish"), OnDemolish);
        }
    }

    /// <summary>
    /// Demolition runs only on confirmation; cancelling does nothing.
    /// </summary>
    void OnDemolish(bool result)
    {
        if (result)
        {
            BuildController.instance.DestroyBuilding();
        }
    }

    public void Upgrade()
    {
        // Cost is tested before the upgrade requirements, so a player short on both sees only the
        // cost message; a gem cost gets its own message.
        if (!SaveData.canAfford(upgradeCost))
        {
            TextEffect.PlayAndForget((upgradeCost.currency == InGameCurrency.gem) ? TextLocalization.Language.text("cannotAffordGem") : TextLocalization.Language.text("cannotAfford"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else if (!BuildController.CanUpgrade)
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("reqNotMet"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            ConfirmationWindow.Create(TextLocalization.Language.text("confirmUpgrade"), OnConfirmUpgrade);
        }
    }

    void OnConfirmUpgrade(bool result)
    {
        if (result)
        {
            BuildController.instance.UpgradeBuilding();
        }
    }

    public void EnterBarn()
    {
        // Closes the open panel through OpenPanelButton with null, then switches zone.
        OpenPanelButton.Open(null);
        ZoneSwitcher.EnterThirdZone();
    }

    public void SpeedUp()
    {
        // The gem price is a tenth of the remaining minutes, rounded up: 25 minutes left gives
        // 2.5, so 3 gems. A finish time already passed gives zero or less.
        int gems = Mathf.CeilToInt(0.1f * (float)(BuildController.LastBuilding.upgradeFinish - ZallaDexLogin.PlayerProfile.ServerTime).TotalMinutes);
        ConfirmationWindow.Create(TextLocalization.Language.text("gemSpeed"), new ItemCost(InGameCurrency.gem, gems), OnGemSpeedUp);
    }

    void OnGemSpeedUp(bool result)
    {
        if (result)
        {
            BuildController.instance.GemSpeed();
        }
    }

    /// <summary>
    /// Cancels the building's running operation, but only after confirmation.
    /// </summary>
    public void CxlOperation()
    {
        ConfirmationWindow.Create(TextLocalization.Language.text("confirmCancel"), OnCxl);
    }

    void OnCxl(bool result)
    {
        if (result)
        {
            BuildController.instance.CancelOperation();
        }
    }
}
