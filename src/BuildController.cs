/*
 * Manages the farm's building plots. It draws each plot from the player's build list and sends
 * build, upgrade, speed-up, cancel, destroy and land-purchase requests to the server. Open records
 * the tapped plot in lastOpen, and every later action and server callback acts on that plot, so
 * one request should finish before another plot is opened. Costs, durations and requirements come
 * from rows of the build requirement table, found by the plot's current type and rank. Currency is
 * deducted locally only after the server reports success, and the last callback of each request
 * redraws the plot through UpdateBuilding.
 */
using UnityEngine;
using System;
using ZallaDexLogin;
using TextLocalization;
using DarkTonic.MasterAudio;

public class BuildController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static properties below and other classes reach the controller only
	/// through this field.
	/// </summary>
	public static BuildController instance;
	
	public GameObject hammerPrefab, coinPost, gemPost, donePost;
	public GameObject homePanel, buildPanel, genericBuilding;
	public GameObject warehouse, workshop, breedRoom, altar;
	public Sprite landNew, landEmpt, underConst;
	[Serializable]
	public struct SpriteSet
	{
		public Sprite[] Set;
	}
	/// <summary>
	/// Indexed by the two digits after the type prefix minus one ("BD03" gives 2), so it covers
	/// types 01 to 11; each Set is indexed by appearance level 0, 1 or 2 and needs three sprites.
	/// </summary>
	public SpriteSet[] buildSprites = new SpriteSet[11];
	
	/// <summary>
	/// Count of usable plots, counted from index 0; plots at or above it have their colliders
	/// disabled.
	/// </summary>
	int landUnlocked;
	/// <summary>
	/// Indexed by plot, the same index used for PlayerProfile.BuildList, and each Building's id is
	/// set to that index in Start.
	/// </summary>
	public Building[] buildings = new Building[15];
	
	/// <summary>
	/// Stays -1 until Open is first called, so the static properties below are only valid after a
	/// plot has been opened.
	/// </summary>
	int lastOpen = -1;
	// Gems of the speed-up sent to the server, paid in OnUpgradeComplete once it has finished the building.
	int speedGems;
	public int LastOpen
	{
		get {return lastOpen;}
	}
	Build[] BuildList
	{
		get {return PlayerProfile.BuildList; }
	}
	
	public static Build LastBuilding
	{
		get {return PlayerProfile.BuildList[instance.lastOpen];}
	}
	public static ItemCost UpgradeCost
	{
		// Yields zero coins when no requirement row matches the building's current type and rank.
		get {return instance.upgradeCost(LastBuilding.type, LastBuilding.rank);}
	}
	public static int UpgradeDuration
	{
		get {
			int idx = instance.GetBrIDX(LastBuilding.type, LastBuilding.rank);
			// -1 means there is no row for the next rank, so no further upgrade is defined.
			if (idx < 0)
				return -1;
			return PlayerProfile.BuildReq["array"][idx]["buildSec"].AsInt;
		}
	}
	public static bool CanUpgrade
	{
		get {return CanBuild(instance.GetBrIDX(LastBuilding.type, LastBuilding.rank));}
	}
	
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Four plots to start with, plus one per rank of plot 0, plus one extra once that rank
		// passes 5: rank 3 gives 7 plots, and rank 6 gives 4 + 7 = 11.
		landUnlocked = 4;
		landUnlocked += BuildList[0].rank>5 ? BuildList[0].rank + 1 : BuildList[0].rank;
		
		for (int i = 0; i < buildings.Length;i++)
		{
			buildings[i].id = i;
			UpdateBuilding(i);
		}
	}
	
	void UpdateBuilding(int id)
	{
		// Locked plots only lose tap input; their sprites and effects are left unchanged.
		if (id >= landUnlocked)
		{
			buildings[id].collider.enabled = false;
			return;
		}
		buildings[id].collider.enabled = true;
		
		string type = GetBuildType(id);
		int rank = GetBuildRank(id);
		// 0 = No upgrades, 1 = Arch, 2 = Purple
		int postupgradeAppearance = 0;
		if (rank > 4)
			postupgradeAppearance = 1;
		if (rank > 9)
			postupgradeAppearance = 2;
		
		// A four-character type is a building; "landEmpt" is a purchased but empty plot; any other
		// type is land that is still for sale.
		if (type.Length == 4 || type == "landEmpt")
		{
			buildings[id].ground.sprite = landEmpt;
			if (type.Length == 4)
			{
				// "BD03" becomes "03", which parses to 3, giving sprite set 2.
				int typeId = int.Parse(type.Substring(2)) - 1;
				buildings[id].building.sprite = buildSprites[typeId].Set[postupgradeAppearance];
				buildings[id].building.enabled = true;
				// Cached here so that UpgradeBuilding and onUpgradeBought can check and charge the
				// same cost.
				buildings[id].upgradeCost = upgradeCost(type,rank);
				
				if (BuildList[id].upgrade > 0)
				{
					// A time that has already passed shows the finished marker; otherwise the
					// hammer countdown starts with the remaining time cut to whole seconds, so
					// 90.7 seconds shows as 90.
					double remainingSeconds = (BuildList[id].upgradeFinish - PlayerProfile.ServerTime).TotalSeconds;
					if (remainingSeconds <= 0)
						buildings[id].effect = (GameObject)Instantiate(donePost, buildings[id].transform.position, buildings[id].transform.rotation);
					else
						buildings[id].ConstructionAnim((int)remainingSeconds);
				}
			}
			else if (BuildList[id].upgrade > 0)
			{
				buildings[id].building.sprite = underConst;
				buildings[id].building.enabled = true;
				double remainingSeconds = (BuildList[id].upgradeFinish - PlayerProfile.ServerTime).TotalSeconds;
				if (remainingSeconds <= 0)
					buildings[id].effect = (GameObject)Instantiate(donePost, buildings[id].transform.position, buildings[id].transform.rotation);
				else
					buildings[id].ConstructionAnim((int)remainingSeconds);
			}
			else // Has Been Destroyed
			{
				buildings[id].building.enabled = false;
			}
		}
		else
		{
			buildings[id].ground.sprite = landNew;
			buildings[id].upgradeCost = landCost(type);
			// The null check keeps repeated refreshes from stacking a second price post on the
			// same plot.
			if (buildings[id].effect == null)
				buildings[id].effect = (GameObject)Instantiate(buildings[id].upgradeCost.currency == InGameCurrency.gem?gemPost:coinPost, buildings[id].transform.position, buildings[id].transform.rotation);
		}
	}
	
	/// <summary>
	/// Does nothing when the open plot is plot 0.
	/// </summary>
	public void OpenGeneric()
	{
		if (lastOpen != 0)
			OpenPanelButton.Open(genericBuilding);
	}
	
	public void Reopen()
	{
		Open(lastOpen);
	}
	
	/// <summary>
	/// Routes a tap by the plot's state. A finished upgrade is completed on the server before any
	/// panel opens, buildings open the panel for their type, an empty plot opens the build panel or
	/// offers a speed-up, and unbought land offers a purchase.
	/// </summary>
	public void Open(int id)
	{
		lastOpen = id;
		
		string type = GetBuildType(id);
		int rank = GetBuildRank(id);
		if (type.Length == 4)
		{
			if (BuildList[id].upgrade > 0)
			{
				double remainingSeconds = (BuildList[id].upgradeFinish - PlayerProfile.ServerTime).TotalSeconds;
				if (remainingSeconds <= 0)
				{
					Loading.Show();
					// Sent with zero gems, because the timer has already run out.
					PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.complete,bID(lastOpen),0), OnUpgradeComplete);
					return;
				}
			}
			if (type == "BD01")
				OpenPanelButton.Open(homePanel);
			else if (type == "BD02")
				OpenPanelButton.Open(warehouse);
			else if (type == "BD08" || type == "BD09")
				OpenPanelButton.Open(workshop);
			else if (type == "BD10")
				OpenPanelButton.Open(breedRoom);
			else if (type == "BD11")
				OpenPanelButton.Open(altar);
			else
				OpenPanelButton.Open(genericBuilding);
		}
		else if (type=="landEmpt")
		{
			// An upgrade value of zero means no construction is running on the empty plot.
			if (BuildList[id].upgrade == 0)
			{
				OpenPanelButton.Open(buildPanel);
			}
			else
			{
				// Speeding up for Gem
				double remainingSeconds = (BuildList[id].upgradeFinish - PlayerProfile.ServerTime).TotalSeconds;
				if (remainingSeconds <= 0)
				{
					Loading.Show();
					PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.complete,bID(lastOpen),0), OnUpgradeComplete);
				}
				else
				{
					// One gem per started 10 minutes: 1500 seconds left gives 2.5, rounded up to 3
					// gems.
					int gemCost = Mathf.CeilToInt((float)(remainingSeconds/600d));
					ConfirmationWindow.Create(Language.text("gemSpeed"),new ItemCost(InGameCurrency.gem,gemCost), OnGemSpeedUp);
				}
			}
		}
		else
		{
			// The price shown is the land cost that UpdateBuilding cached for this plot.
			ConfirmationWindow.Create(Language.text("buyland"),buildings[id].upgradeCost, OnBuyLand);
		}
	}
	
	/// <summary>
	/// Prices the speed-up at a tenth of a gem per remaining minute, rounded up, so 25 minutes
	/// costs 3 gems, matching the 600-second rule in Open. Gems are only checked here; they are
	/// charged in OnUpgradeComplete.
	/// </summary>
	public void GemSpeed()
	{
		int gemCost = Mathf.CeilToInt(((float)(BuildList[lastOpen].upgradeFinish - PlayerProfile.ServerTime).TotalMinutes)*0.1f);
		if (!SaveData.canAfford(new ItemCost(InGameCurrency.gem,gemCost)))
		{
			var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
			var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
			                               new TextScaleTween   (0.3f, 1f, 3.8f),
			                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
			var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
			TextEffect.PlayAndForget(Language.text("cannotAffordGem"),120,screenPos, intro,0.7f, outro);
		}
		else
		{
			// Gems are taken only once the server has finished the building.
			speedGems = gemCost;
			Loading.Show();
			PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.complete,bID(lastOpen),gemCost), OnUpgradeComplete);
		}
	}
	/// <summary>
	/// Confirmation-window callback from Open. It recomputes the price at the moment of confirming,
	/// because time has passed since the window was shown.
	/// </summary>
	void OnGemSpeedUp(bool result)
	{
		if (!result)
			return;
		int gemCost = Mathf.CeilToInt(((float)(BuildList[lastOpen].upgradeFinish - PlayerProfile.ServerTime).TotalMinutes)*0.1f);
		if (!SaveData.canAfford(new ItemCost(InGameCurrency.gem,gemCost)))
		{
			var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
			var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
			                               new TextScaleTween   (0.3f, 1f, 3.8f),
			                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
			var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
			TextEffect.PlayAndForget(Language.text("cannotAffordGem"),120,screenPos, intro,0.7f, outro);
		}
		else
		{
			speedGems = gemCost;
			Loading.Show();
			PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.complete,bID(lastOpen),gemCost), OnUpgradeComplete);
		}
	}

	/// <summary>
	/// Shared completion callback for both timed-out and paid speed-ups.
	/// </summary>
	void OnUpgradeComplete(string error, string message)
	{
		Loading.Hide();
		// speedGems is read and cleared before the error check, so a failed request cannot carry
		// its gem price into the next completion.
		int gems = speedGems;
		speedGems = 0;
		if (error!=null)
			return;
		SaveData.pay(new ItemCost(InGameCurrency.gem,gems));
		UpdateBuilding(lastOpen);
		buildings[lastOpen].ReleaseTimer();
		if (buildings[lastOpen].effect!=null)
			Destroy(buildings[lastOpen].effect);

		SaveData.earnXp(0);
		OpenPanelButton.Open(null);
		BuySheepButton.UpdateBonus();
		Feed.UpdateBonus();
		Warehouse.UpdateSize();
		Sheep.UpdateBarn();
		// Plot 0's rank may have grown, so the unlocked count is recomputed and only the newly
		// opened plots are redrawn: going from rank 5 to rank 6 moves the count from 9 to 11 and
		// redraws plots 9 and 10.
		int StartLand = landUnlocked;
		landUnlocked = 4;
		landUnlocked += BuildList[0].rank>5 ? BuildList[0].rank + 1 : BuildList[0].rank;
		for (int i = StartLand; i<landUnlocked; i++)
			UpdateBuilding(i);

		var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
		var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
		                               new TextScaleTween   (0.3f, 1f, 3.8f),
		                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
		var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
		TextEffect.PlayOnQueueAndForget(Language.text("buildComplete"),120,screenPos, intro,0.7f, outro);
		
		// Finishing a build during tutorial stage 7 moves the tutorial on to stage 8.
		if (SaveData.instance.tutorialStage == 7)
		{
			SaveData.SetTutorialStage(8);
			ShepherdTutorial.instance.Load(8);
		}
	}
	/// <summary>
	/// Buying land takes two server calls: an upgrade to "landEmpt", then a complete. The loading
	/// screen stays up between them.
	/// </summary>
	void OnBuyLand(bool result)
	{
		if (!result)
			return;
		if (!SaveData.canAfford(buildings[lastOpen].upgradeCost))
		{
			var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
			var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
			                               new TextScaleTween   (0.3f, 1f, 3.8f),
			                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
			var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
			TextEffect.PlayAndForget(buildings[lastOpen].upgradeCost.currency==InGameCurrency.gem?Language.text("cannotAffordGem"):Language.text("cannotAfford"),120,screenPos, intro,0.7f, outro);
		}
		else
		{
			Loading.Show();
			// The affordability check here is local only; the coins are taken after the server
			// accepts the request.
			PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.upgrade,bID(lastOpen),"landEmpt",0), landEmptStart);
		}
	}

	/// <summary>
	/// On success it pays the cached land cost and immediately chains the complete request; on
	/// error it only hides the loading screen.
	/// </summary>
	void landEmptStart(string error, string message)
	{
		if (error!=null)
		{
			Loading.Hide();
			return;
		}
		SaveData.pay(buildings[lastOpen].upgradeCost);
		PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.complete,bID(lastOpen),0), landEmptComplete);
	}

	void landEmptComplete(string error, string message)
	{
		Loading.Hide();
		if (error!=null)
			return;
		UpdateBuilding(lastOpen);
		if (buildings[lastOpen].effect!=null)
			Destroy(buildings[lastOpen].effect);

		var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
		var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
		                               new TextScaleTween   (0.3f, 1f, 3.8f),
		                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
		var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
		TextEffect.PlayOnQueueAndForget(Language.text("landBought"),120,screenPos, intro,0.7f, outro);
	}

	public void CancelOperation()
	{
		Loading.Show();
		PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.cancel,bID(lastOpen),0), OnCancelOperation);
	}

	/// <summary>
	/// The server message is read as a coin refund; int.TryParse leaves refund at 0 when the text
	/// is not a number, so nothing is credited.
	/// </summary>
	void OnCancelOperation(string error, string message)
	{
		Loading.Hide();
		if (error!=null)
			return;
		int refund = 0;
		int.TryParse(message, out refund);
		if (refund>0)
			SaveData.earnCurrency(InGameCurrency.coin, refund);
		OpenPanelButton.Open(null);
		buildings[lastOpen].ReleaseTimer();
		if (buildings[lastOpen].effect!=null)
			Destroy(buildings[lastOpen].effect);
		UpdateBuilding(lastOpen);
	}


	/// <summary>
	/// No payment happens here; onBuildingBought charges the cost that BuyBuildingTab computed.
	/// </summary>
	public void BuyBuilding(string type)
	{
		Loading.Show();
		PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.upgrade,bID(lastOpen),type,0), onBuildingBought);
	}
	
	/// <summary>
	/// Checks affordability before requirements, so a player short of currency sees the currency
	/// message even when requirements are also unmet.
	/// </summary>
	public void UpgradeBuilding()
	{
		if (!SaveData.canAfford(buildings[lastOpen].upgradeCost))
		{
			var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
			var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
			                               new TextScaleTween   (0.3f, 1f, 3.8f),
			                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
			var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
			TextEffect.PlayAndForget(buildings[lastOpen].upgradeCost.currency==InGameCurrency.gem?Language.text("cannotAffordGem"):Language.text("cannotAfford"),120,screenPos, intro,0.7f, outro);
		}
		else
		{
			int brIDX =  GetBrIDX(BuildList[lastOpen].type,BuildList[lastOpen].rank);
			if (!CanBuild(brIDX))
			{
				var screenPos = new Vector3(0.5f*Screen.width,0.8f*Screen.height);
				var intro = new TextEffectPackage(new TextColorTween   (new Color(1f,1f,1f,0), new Color(1f,0.2f,0.2f,1f),3.8f),
				                               new TextScaleTween   (0.3f, 1f, 3.8f),
				                               new TextPositionTween(new Vector3(0f,50f), new Vector3(0f,0f),3.8f));
				var outro = new TextEffectPackage(new TextColorTween(new Color(1f,0.2f,0.2f,1f), new Color(1f,0.5f,0.5f,0f),3f));
				TextEffect.PlayAndForget(Language.text("reqNotMet"),120,screenPos, intro,0.7f, outro);
				return;
			}
			Loading.Show();
			PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.upgrade,bID(lastOpen),BuildList[lastOpen].type,0), onUpgradeBought);
		}
	}

	/// <summary>
	/// Charges the upgrade cost cached by UpdateBuilding before redrawing the plot, so the charge
	/// uses the rank that was just bought.
	/// </summary>
	void onUpgradeBought(string error, string message)
	{
		Loading.Hide();
		if (error!=null)
			return;
		SaveData.pay(buildings[lastOpen].upgradeCost);
		OpenPanelButton.Open(null);
		UpdateBuilding(lastOpen);
	}
	
	/// <summary>
	/// Neither charges nor refunds anything locally; the plot is only redrawn after the server
	/// succeeds.
	/// </summary>
	public void DestroyBuilding()
	{
		Loading.Show();
		PlayerProfile.buildQuery(new BuildQuery(ZallaDexLogin.BuildAction.destroy,bID(lastOpen),0), onDestroyStart);
	}
	void onDestroyStart(string error, string message)
	{
		Loading.Hide();
		if (error!=null)
			return;
		OpenPanelButton.Open(null);
		UpdateBuilding(lastOpen);
	}

	void onBuildingBought(string error, string message)
	{
		Loading.Hide();
		if (error!=null)
			return;
		BuyBuildingTab.instance.PayCost();
		OpenPanelButton.Open(null);
		UpdateBuilding(lastOpen);
	}


	/// <summary>
	/// Tests a requirement row in order: it exists, the player's level is high enough, up to two
	/// other building types have reached the required ranks on any plot, a rank-1 row for types 04
	/// to 07 has no existing building of that type, and the tutorial is past stage 1 unless the
	/// type is BD02. Any failed test returns false at once.
	/// </summary>
	public static bool CanBuild( int brIDX )
	{
		if (brIDX < 0)
			return false;
		// Check Player Level
		if (SaveData.instance.level < PlayerProfile.BuildReq["array"][brIDX]["lvReq"].AsInt)
			return false;
		// Check First Build requirement
		if (PlayerProfile.BuildReq["array"][brIDX]["bRankReqA"].AsInt > 0)
		{
			bool fOK = false;
			// A requirement is met by any single plot of the given type at or above the required
			// rank; the loop stops at the first match.
			for (int i=0; i<PlayerProfile.BuildList.Length; i++)
			{
				if (PlayerProfile.BuildList[i].type == (string)PlayerProfile.BuildReq["array"][brIDX]["bTypeReqA"])
				{
					if (PlayerProfile.BuildList[i].rank>=PlayerProfile.BuildReq["array"][brIDX]["bRankReqA"].AsInt)
					{
						fOK = true;
						break;
					}
						
				}
			}
			if (!fOK)
				return false;
		}
		// Check Second Build requirement
		if (PlayerProfile.BuildReq["array"][brIDX]["bRankReqB"].AsInt > 0)
		{
			bool fOK = false;
			for (int i=0; i<PlayerProfile.BuildList.Length; i++)
			{
				if (PlayerProfile.BuildList[i].type == (string)PlayerProfile.BuildReq["array"][brIDX]["bTypeReqB"])
				{
					if (PlayerProfile.BuildList[i].rank>=PlayerProfile.BuildReq["array"][brIDX]["bRankReqB"].AsInt)
					{
						fOK = true;
						break;
					}
						
				}
			}
			if (!fOK)
				return false;
		}
		// Check if it's an only build
		if (PlayerProfile.BuildReq["array"][brIDX]["rank"].AsInt == 1)
		{
			// "BD05" gives "05", which parses to 5, a type that is limited to one per farm.
			int buildType = int.Parse(((string)PlayerProfile.BuildReq["array"][brIDX]["type"]).Substring(2));
			if (buildType > 3 && buildType < 8)
			{
				for (int i=0; i<PlayerProfile.BuildList.Length; i++)
					if (PlayerProfile.BuildList[i].type == (string)PlayerProfile.BuildReq["array"][brIDX]["type"])
						return false;
			}
		}
		// Can only build when tutorial is over
		if (SaveData.instance.tutorialStage<2 && (string)PlayerProfile.BuildReq["array"][brIDX]["type"] != "BD02")
			return false;
		return true;
	}
	
	string GetBuildType(int id)
	{
		return PlayerProfile.BuildList[id].type;
	}
	int GetBuildRank(int id)
	{
		return PlayerProfile.BuildList[id].rank;
	}
	int bID (int id)
	{
		return PlayerProfile.BuildList[id].id;
	}
	/// <summary>
	/// Matches on fromType alone and takes the first row that fits; when no row fits, the land is
	/// free, costing zero coins.
	/// </summary>
	ItemCost landCost ( string type )
	{
		for (int i=0; i< PlayerProfile.BuildReq["array"].Count; i++)
			if ((string)PlayerProfile.BuildReq["array"][i]["fromType"]==type)
				return CostAt(i);
		return new ItemCost(InGameCurrency.coin,0);
	}
	ItemCost upgradeCost ( string type, int rank )
	{
		for (int i=0; i< PlayerProfile.BuildReq["array"].Count; i++)
			if ((string)PlayerProfile.BuildReq["array"][i]["fromType"]==type 
            && PlayerProfile.BuildReq["array"][i]["fromRank"].AsInt==rank)
				return CostAt(i);
		return new ItemCost(InGameCurrency.coin,0);
	}
	/// <summary>
	/// Rows are keyed by the building's current state (fromType, fromRank), so a match describes
	/// the next upgrade. -1 means there is none.
	/// </summary>
	int GetBrIDX ( string type, int rank )
	{
		for (int i=0; i< PlayerProfile.BuildReq["array"].Count; i++)
			if ((string)PlayerProfile.BuildReq["array"][i]["fromType"]==type 
            && PlayerProfile.BuildReq["array"][i]["fromRank"].AsInt==rank)
				return i;
		return -1;
	}
	ItemCost CostAt(int idx)
	{
		// The currency field "gem" maps to gem; every other value maps to coin.
		return new ItemCost((string)PlayerProfile.BuildReq["array"][idx]["currency"]=="gem"?InGameCurrency.gem:InGameCurrency.coin, PlayerProfile.BuildReq["array"][idx]["price"].AsInt);
	}
}
