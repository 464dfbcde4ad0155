/*
 * Holds the player's whole farm state in one lazily created shared instance and converts it to and
 * from a JSON save. Currency, item and XP helpers change the fields and refresh the farm HUD when
 * a FarmController exists; XP and tutorial changes go through ZallaDexLogin.PlayerProfile and
 * return through callbacks. save() writes every field, each sheep and the settings into a fresh
 * JSON object, stores it encrypted in PlayerPrefs under "data" and uploads it. load() reads "data"
 * (falling back to "backup"), restores identity and settings, then passes the JSON to
 * OnCloudLoadComplete, which restores the rest and keeps it in saveJSON. AddSheep later reads each
 * sheep's saved entry by id from saveJSON, so a load must come first or every sheep is treated as
 * new.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class SaveData 
{
	/// <summary>
	/// True from the moment CloudLoad requests a download until OnCloudLoadComplete runs, whatever
	/// the reply; being static, other code can poll it.
	/// </summary>
	public static bool cloudLoading = false;

	private static SaveData _instance = null;

	/// <summary>
	/// Ten slots, written and read back index by index in save and OnCloudLoadComplete, so this
	/// length sets the size of the JSON array.
	/// </summary>
	public int[] eventOccurred = new int[10];

	public string playerID;
	public string playerName;
	public string fbID;
	public string googleID;
	public int tutorialStage;
	public GameSecurity.safeInt level;
	public GameSecurity.safeInt xp;
	public GameSecurity.safeInt coin;
	public GameSecurity.safeInt gem;
	public GameSecurity.safeInt ticketC;
	public GameSecurity.safeInt ticketG;
	public GameSecurity.safeInt dailyRevenueHi;
	public GameSecurity.safeInt dailyRevenue;
	public string salesDate;
	public GameSecurity.safeInt sheepSoldTotal;
	public GameSecurity.safeInt revenueTotal;

	public LogTime totalPlayingTime;

	public ShepherdMissionEnum currentMission;
	public GameSecurity.safeInt missionProgress;

	public List<Sheep> Sheeps = new List<Sheep>();

	/// <summary>
	/// Bit set of owned FarmItem values, one bit per enum value; see HasItem.
	/// </summary>
	public int items;
	public DateTime foodExpire;
	/// <summary>
	/// Minutes that AddSheep adds both to each saved feed time and to timeStamp before working out
	/// hunger and decay; a value of zero or less leaves the feed time unshifted.
	/// </summary>
	public double minutesFed;
	/// <summary>
	/// Server time of the last save, read back in OnCloudLoadComplete; AddSheep measures the hours
	/// away from it.
	/// </summary>
	public DateTime timeStamp;
	/// <summary>
	/// Local clock time of the last save, unlike timeStamp, which uses server time.
	/// </summary>
	public DateTime saveTime;

	public FarmEventEnum currentEvent;
	public int eventArg;
	public DateTime eventTime;

	public int curse;
	public DateTime curseTime;

	public bool noHarvest;

	/// <summary>
	/// The last save object accepted by OnCloudLoadComplete; a new instance starts empty, so
	/// sheepJSON finds no entries and AddSheep treats every sheep as new.
	/// </summary>
	private SimpleJSON.JSONClass saveJSON;

	/// <summary>
	/// Starting values for a new player: level 1, 1000 coins, 10 gems, everything else zero and
	/// empty ids.
	/// </summary>
	public SaveData()
	{
		playerID = string.Empty;
		playerName = string.Empty;
		fbID = string.Empty;
		googleID = string.Empty;
		level = 1;
		coin = 1000;
		gem = 10;
		xp = 0;
		ticketC = 0;
		ticketG = 0;
		dailyRevenueHi = 0;
		dailyRevenue = 0;
		sheepSoldTotal = 0;
		revenueTotal = 0;
		items = 0;
		totalPlayingTime = new LogTime(36f,0.01f);
		totalPlayingTime.renameLooper("Total Playing Time");

		saveJSON = new SimpleJSON.JSONClass();
	}

	/// <summary>
	/// Created on first access with no locking; every static helper reaches the state through this
	/// property.
	/// </summary>
	public static SaveData instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new SaveData();
			}
			return _instance;
		}
	}

	public SimpleJSON.JSONNode sheepJSON
	{
		get{
			return saveJSON["sheepData"];
		}
	}

	/// <summary>
	/// Only swaps in an empty list, so the old Sheep objects stop being tracked while all other
	/// fields and saveJSON stay as they were.
	/// </summary>
	public static void Release()
    {
        instance.Sheeps = new List<Sheep>();
    }

	/// <summary>
	/// Counts the profile's gallery entries, not the sheep held in Sheeps.
	/// </summary>
	public int sheepUnlocked
	{
		get{
			return ZallaDexLogin.PlayerProfile.GalleryList.Count;
		}
	}

	public static void levelUp()
	{
		instance.level++;
	}

	/// <summary>
	/// The comparison uses &gt;=, so an exact balance is enough: 100 coins can afford a cost of
	/// 100. An unhandled currency returns false.
	/// </summary>
	public static bool canAfford(ItemCost cost)
	{
		switch(cost.currency)
		{
		case InGameCurrency.coin:
			return instance.coin >= cost.amount;
		case InGameCurrency.gem:
			return instance.gem >= cost.amount;
		case InGameCurrency.tickC:
			return instance.ticketC >= cost.amount;
		case InGameCurrency.tickG:
			return instance.ticketG >= cost.amount;
		}

		return false;
	}

	/// <summary>
	/// Subtracts without checking the balance, so canAfford is the check to run first. An unhandled
	/// currency changes nothing but still refreshes the HUD.
	/// </summary>
	public static void pay(ItemCost cost)
	{
		switch (cost.currency)
		{
			case InGameCurrency.coin:
				instance.coin -= cost.amount;
				break;

			case InGameCurrency.gem:
				instance.gem -= cost.amount;
				break;

			case InGameCurrency.tickC:
				instance.ticketC -= cost.amount;
				break;

			case InGameCurrency.tickG:
				instance.ticketG -= cost.amount;
				break;

		}

		// make sure farm hud is updated
		if(FarmController.instance != null)
			FarmController.instance.updateHUD();
	}

	/// <summary>
	/// Same shape as pay, with the amount added instead; a negative amount lowers the balance.
	/// </summary>
	public static void earnCurrency(InGameCurrency currency, int amount)
	{
		switch (currency)
		{
			case InGameCurrency.coin:
				instance.coin += amount;
				break;

			case InGameCurrency.gem:
				instance.gem += amount;
				break;

			case InGameCurrency.tickC:
				instance.ticketC += amount;
				break;

			case InGameCurrency.tickG:
				instance.ticketG += amount;
				break;
		}

		// make sure farm hud is updated
		if(FarmController.instance != null)
			FarmController.instance.updateHUD();
	}

	/// <summary>
	/// XP is not added locally; the profile adds it, and onXpUpdated then copies the resulting
	/// level and xp back and saves.
	/// </summary>
	public static void earnXp(int _xp)
	{
		ZallaDexLogin.PlayerProfile.addXP(_xp,instance.onXpUpdated);
	}

	/// <summary>
	/// The stage only moves forward. At stage 3, calling with 2 or 3 returns early; calling with 4
	/// stores it and sends a stats "set" query, whose result OnCloudSaveComplete ignores.
	/// </summary>
	public static void SetTutorialStage(int stage)
	{
		if(stage <= instance.tutorialStage)
		{
			return;
		}
		instance.tutorialStage = stage;
		ZallaDexLogin.PlayerProfile.statsQuery(
			new ZallaDexLogin.StatsQuery(
				ZallaDexLogin.StatsAction.set,
				"tutorialStage",
				stage
				),
			instance.OnCloudSaveComplete
		);
	}

	/// <summary>
	/// Reads playerLvl and xp from the profile's stats without checking error, refreshes the HUD,
	/// then writes a full save.
	/// </summary>
	private void onXpUpdated(string error, string message)
	{
		level = ZallaDexLogin.PlayerProfile.playerStats["playerLvl"].AsInt;
		xp = ZallaDexLogin.PlayerProfile.playerStats["xp"].AsInt;

		// make sure farm hud is updated
		if(FarmController.instance != null)
			FarmController.instance.updateHUD();

		save();
	}

	/// <summary>
	/// food2 is folded into food1, so both share one bit. Example: an item whose enum value is 3
	/// gives mask 8, and the result is true only when bit 8 is set in items.
	/// </summary>
	public bool HasItem(FarmItem item)
	{
		if(item == FarmItem.food2)
		{
			item = FarmItem.food1; // Ignore food2
		}
		int bitMask = 1 << (int)item;
		return (bitMask & items) == bitMask;
	}

	public void AddItem(FarmItem item)
	{
		if(item == FarmItem.food2)
		{
			item = FarmItem.food1; // Ignore food2
		}
		int bitMask = 1 << (int)item;
		// Sets the item's bit; adding an item it already has changes nothing.
		items = items | bitMask;
	}

	public void RemoveItem(FarmItem item)
	{
		if(item == FarmItem.food2)
		{
			item = FarmItem.food1; // Ignore food2
		}
		int bitMask = 1 << (int)item;
		// Clears the item's bit; removing an item it does not have changes nothing.
		items = items & ~bitMask;
	}

	/// <summary>
	/// Registers the sheep under the given id, then fills it in layers. LastPet sets breed and
	/// gender, birthtime defaults to server time, and a matching PetList entry overrides breed,
	/// gender, status and the two cooldowns. A saved entry in saveJSON then restores its stats and
	/// applies time decay. A sheep still without a name is set up as new. Finally a name tag is
	/// attached.
	/// </summary>
	public void AddSheep(Sheep newSheep, int id) 
	{
		string sheepID = id.ToString();
		Sheeps.Add(newSheep);

		newSheep.sheepID = sheepID;

		if (ZallaDexLogin.PlayerProfile.LastPet.id == id) 
		{
			newSheep.breedName = ZallaDexLogin.PlayerProfile.LastPet.type;
			newSheep.gender = ZallaDexLogin.PlayerProfile.LastPet.gender;
		}
		newSheep.birthtime = ZallaDexLogin.PlayerProfile.ServerTime;

		for (int i = 0; i < ZallaDexLogin.PlayerProfile.PetList.Length; i++) 
		{
			if (ZallaDexLogin.PlayerProfile.PetList [i].id == id) 
			{
				newSheep.breedName = ZallaDexLogin.PlayerProfile.PetList [i].type;
				newSheep.gender = ZallaDexLogin.PlayerProfile.PetList [i].gender;
				newSheep.status = ZallaDexLogin.PlayerProfile.PetList [i].status;
				newSheep.wooltime = ZallaDexLogin.PlayerProfile.PetList [i].cooldown1;
				newSheep.milktime = ZallaDexLogin.PlayerProfile.PetList [i].cooldown2;
				break;
			}
		}

		// Only sheep with a saved entry under this id take this branch; for the rest, the name
		// check below sets them up.
		if (sheepJSON[sheepID] != null)
		{
			newSheep.sheepName = sheepJSON[sheepID]["sheepName"];
			newSheep.hunger = sheepJSON[sheepID]["hunger"].AsFloat;
			newSheep.happiness = sheepJSON[sheepID]["happiness"].AsFloat;
			newSheep.health = sheepJSON[sheepID]["health"].AsFloat;
			newSheep.age = sheepJSON[sheepID]["age"].AsFloat;
			newSheep.eaten = sheepJSON[sheepID]["eaten"].AsInt;
			newSheep.petted = sheepJSON[sheepID]["petted"].AsInt;
			
			newSheep.zone = sheepJSON[sheepID]["zone"].AsInt;

			// favefood is resized to the saved list. knownfood is instead written into the array
			// the Sheep already has, so that array must be at least as long as the saved list.
			newSheep.favefood = new int[sheepJSON[sheepID]["favefood"].Count];
			for (int i = 0; i < newSheep.favefood.Length; i++)
			{
				newSheep.favefood[i] = sheepJSON[sheepID]["favefood"][i].AsInt;
			}

			for (int i = 0; i < sheepJSON[sheepID]["knownfood"].Count; i++)
			{
				newSheep.knownfood[i] = sheepJSON[sheepID]["knownfood"][i].AsInt;
			}

			// birthtime is optional in older entries and keeps the server-time default when
			// absent. feedtime below is parsed with no presence check, so a saved entry needs it.
			if (sheepJSON[sheepID]["birthtime"] != null)
			{
				newSheep.birthtime = DateTime.ParseExact(sheepJSON[sheepID]["birthtime"], "MM-dd-yyyy HH:mm:ss", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);
			}
			newSheep.feedtime = DateTime.ParseExact(sheepJSON[sheepID]["feedtime"], "MM-dd-yyyy HH:mm:ss", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);
			// The feed time is shifted forward by minutesFed and then capped at server time, so
			// minutesPass below is never negative.
			if(minutesFed > 0)
				newSheep.feedtime = newSheep.feedtime.AddMinutes(minutesFed);
			if(newSheep.feedtime > ZallaDexLogin.PlayerProfile.ServerTime)
				newSheep.feedtime = ZallaDexLogin.PlayerProfile.ServerTime;

			float minutesPass = (float)(ZallaDexLogin.PlayerProfile.ServerTime - newSheep.feedtime).TotalMinutes;
			// maxHunger is the breed's "hunger" config value in minutes. Example: with maxHunger
			// 120, 30 minutes since feeding gives hunger 1 - 30/120 = 0.75; 150 minutes gives 0.
			float maxHunger = ShephardConfig.SheepCfg[newSheep.breedName]["hunger"].AsFloat;
			// Hours since the last save, shifted by minutesFed. Example: 10 hours away lowers
			// happiness and health by 0.15 each; if hunger is also below 0.05, a further 0.5 each
			// comes off, and both are then clamped at 0.
			float hourPass = (float)(ZallaDexLogin.PlayerProfile.ServerTime - instance.timeStamp.AddMinutes(minutesFed)).TotalHours;
			if(hourPass > 0)
			{
				newSheep.happiness -= hourPass * 0.015f;
				newSheep.health -= hourPass * 0.015f;
			}
			if (minutesPass >= maxHunger)
				newSheep.hunger = 0f;
			else
			{
				newSheep.hunger = 1f - minutesPass / maxHunger;
				newSheep.hungerUpdate ();
			}
			if (newSheep.hunger < 0.05f && hourPass > 0)
			{
				newSheep.happiness -= hourPass * 0.05f;
				newSheep.health -= hourPass * 0.05f;
			}
			if(newSheep.happiness < 0)
				newSheep.happiness = 0;
			if(newSheep.health < 0)
				newSheep.health = 0;

			// Zone 1 sheep are placed at a random point within radius 4 of a fixed spot, moved to
			// the nearest movable position and keep their own z.
			if(newSheep.zone == 1)
			{
				Vector2 xy = UnityEngine.Random.insideUnitCircle * 4 + new Vector2(-35.77f,-9.72f);
				Vector3 newPos = TouchBackground.ClosestMovableNonStack(newSheep.draggable,new Vector3(xy.x,xy.y,newSheep.transform.position.z),0.5f,2,true);
				newSheep.transform.position = new Vector3(newPos.x,newPos.y,newSheep.transform.position.z);
			}
		}
		// Reached for sheep with no saved name. Each gets a random name for its gender and health
		// and happiness of 0.4 plus BuildingBonus. Favourite foods are set only when the breed has
		// more than one star and the tutorial has begun, or when the tutorial stage is 6; they are
		// either {2 or 4, 7 or 9} or {3 or 5, 6 or 8}, each chosen at random.
		if(newSheep.sheepName == null || newSheep.sheepName == string.Empty)
		{
			newSheep.sheepName = SheepFunction.RandomName(newSheep.gender);
			int star = ShephardConfig.SheepCfg[newSheep.breedName]["star"].AsInt;
			newSheep.health = 0.4f + BuySheepButton.BuildingBonus;
			newSheep.happiness = 0.4f + BuySheepButton.BuildingBonus;
			if((star > 1 && tutorialStage > 0) || tutorialStage == 6)
			{
				newSheep.favefood = new int[2];
				if(UnityEngine.Random.value > 0.5f)
				{
					newSheep.favefood[0] = UnityEngine.Random.value > 0.5f ? 2 : 4;
					newSheep.favefood[1] = UnityEngine.Random.value > 0.5f ? 7 : 9;
				}
				else
				{
					newSheep.favefood[0] = UnityEngine.Random.value > 0.5f ? 3 : 5;
					newSheep.favefood[1] = UnityEngine.Random.value > 0.5f ? 6 : 8;
				}
			}
		}

		// Clones the FarmController name tag template under the same parent and scale. Unlike pay,
		// this step needs FarmController.instance to be non-null.
		GameObject newNameTag = (GameObject) GameObject.Instantiate(FarmController.instance.nameTagTemplate);
		UILabel tag = newNameTag.GetComponent<UILabel>();
		tag.transform.parent = FarmController.instance.nameTagTemplate.transform.parent;
		tag.transform.localScale = FarmController.instance.nameTagTemplate.transform.localScale;
		NameTagLabel nameTagLabel = newSheep.gameObject.AddComponent<NameTagLabel>();
		nameTagLabel.setup(tag, "[000000]" + newSheep.sheepName, Camera.main, FarmController.instance.UiCamera, new Vector3(0, 1.5f, 0));
	}

	/// <summary>
	/// Spawns a new Sheep of the same breed and registers it under the same id, so AddSheep first
	/// restores it from saveJSON. The live values of the old sheep are then copied over those,
	/// status is set to 1, and the old sheep is removed and sold. favefood and knownfood are
	/// assigned by reference, so both sheep share those arrays.
	/// </summary>
	public Sheep SpeedGrow(Sheep sheep)
	{
		int sheepID = int.Parse(sheep.sheepID);

		Sheep newSheep = SheepSpawner.AddSheep(sheep.breedName);
		instance.AddSheep(newSheep,sheepID);
		newSheep.sheepName = sheep.sheepName;
		newSheep.breedName = sheep.breedName;
		newSheep.happiness = sheep.happiness;
		newSheep.hunger = sheep.hunger;
		newSheep.health = sheep.health;
		newSheep.eaten = sheep.eaten;
		newSheep.petted = sheep.petted;
		newSheep.feedtime = sheep.feedtime;
		newSheep.birthtime = sheep.birthtime;
		newSheep.favefood = sheep.favefood;
		newSheep.knownfood = sheep.knownfood;
		newSheep.status = 1;

		RemoveSheep(sheep);

		return newSheep;
	}
	
	/// <summary>
	/// Once removed from Sheeps, the sheep is left out of the next save, because save builds
	/// sheepData only from this list.
	/// </summary>
	public void RemoveSheep(Sheep sheep) 
	{
		Sheeps.Remove(sheep);
		sheep.GetSold();
	}

	/// <summary>
	/// Builds a fresh JSON object every time, so only current fields and sheep are written. Dates
	/// use the same "MM-dd-yyyy HH:mm:ss" pattern that the loaders parse. saveVersion 1 marks a
	/// save that carries the hash.
	/// </summary>
	public static void save()
	{
		SimpleJSON.JSONClass jsonObject = new SimpleJSON.JSONClass();
		jsonObject["saveVersion"].AsInt = 1;
		jsonObject["playerID"] = instance.playerID;
		jsonObject["playerName"] = instance.playerName;
		jsonObject["fbID"] = instance.fbID;
		jsonObject["googleID"] = instance.googleID;
		jsonObject["level"].AsInt = instance.level;
		jsonObject["xp"].AsInt = instance.xp;
		jsonObject["coin"].AsInt = instance.coin;
		jsonObject["gem"].AsInt = instance.gem;
		jsonObject["ticketC"].AsInt = instance.ticketC;
		jsonObject["ticketG"].AsInt = instance.ticketG;
		jsonObject["sheepSoldTotal"].AsInt = instance.sheepSoldTotal;
		jsonObject["dailyRevenue"].AsInt = instance.dailyRevenue;
		jsonObject["dailyRevenueHi"].AsInt = instance.dailyRevenueHi;
		jsonObject["salesDate"] = instance.salesDate;
		jsonObject["revenueTotal"].AsInt = instance.revenueTotal;

		jsonObject["items"].AsInt = instance.items;
		jsonObject["foodExpire"] = instance.foodExpire.ToString("MM-dd-yyyy HH:mm:ss");
		
		for(int i=0;i<instance.eventOccurred.Length;i++)
		{
			jsonObject["eventOccurred"][i].AsInt = instance.eventOccurred[i];
		}
		jsonObject["currentEvent"].AsInt = (int)instance.currentEvent;
		jsonObject["eventArg"].AsInt = instance.eventArg;
		jsonObject["eventTime"] = instance.eventTime.ToString("MM-dd-yyyy HH:mm:ss");

		jsonObject["curse"].AsInt = instance.curse;
		jsonObject["curseTime"] = instance.curseTime.ToString("MM-dd-yyyy HH:mm:ss");
	
		jsonObject["tutorialStage"].AsInt = instance.tutorialStage;
		jsonObject["totalPlayingTime"].AsFloat = (float)instance.totalPlayingTime;

		jsonObject["currentMission"].AsInt = (int)instance.currentMission;
		jsonObject["missionProgress"].AsInt = instance.missionProgress;

		instance.saveTime = DateTime.Now;
		// timeStamp uses server time, because AddSheep compares it against server time when
		// working out decay.
		jsonObject["timeStamp"] = ZallaDexLogin.PlayerProfile.ServerTime.ToString("MM-dd-yyyy HH:mm:ss");
		for (int i = 0; i < instance.Sheeps.Count; i++)
		{
			
			string sheepID = instance.Sheeps[i].sheepID;
			jsonObject["sheepData"][sheepID]["sheepName"] = instance.Sheeps[i].sheepName;
			jsonObject["sheepData"][sheepID]["breedName"] = instance.Sheeps[i].breedName;
			jsonObject["sheepData"][sheepID]["gender"].AsInt = instance.Sheeps[i].gender;
			jsonObject["sheepData"][sheepID]["status"].AsInt = instance.Sheeps[i].status;
			jsonObject["sheepData"][sheepID]["hunger"].AsFloat = instance.Sheeps[i].hunger;
			jsonObject["sheepData"][sheepID]["happiness"].AsFloat = instance.Sheeps[i].happiness;
			jsonObject["sheepData"][sheepID]["health"].AsFloat = instance.Sheeps[i].health;
			jsonObject["sheepData"][sheepID]["age"].AsFloat = instance.Sheeps[i].age;
			jsonObject["sheepData"][sheepID]["eaten"].AsInt = instance.Sheeps[i].eaten;
			jsonObject["sheepData"][sheepID]["petted"].AsInt = instance.Sheeps[i].petted;
			
			jsonObject["sheepData"][sheepID]["zone"].AsInt = instance.Sheeps[i].zone;

			for (int j = 0; j < instance.Sheeps[i].favefood.Length; j++)
			{
				jsonObject["sheepData"][sheepID]["favefood"][j].AsInt = instance.Sheeps[i].favefood[j];
			}

			for (int j = 0; j < instance.Sheeps[i].knownfood.Length; j++)
			{
				jsonObject["sheepData"][sheepID]["knownfood"][j].AsInt = instance.Sheeps[i].knownfood[j];
			}
			jsonObject["sheepData"][sheepID]["feedtime"] = instance.Sheeps[i].feedtime.ToString("MM-dd-yyyy HH:mm:ss");
			jsonObject["sheepData"][sheepID]["birthtime"] = instance.Sheeps[i].birthtime.ToString("MM-dd-yyyy HH:mm:ss");
			
		}
		jsonObject["sound"].AsFloat = SystemSettings.SettingData.instance.sfxVolume;
		jsonObject["music"].AsFloat = SystemSettings.SettingData.instance.musicVolume;
		jsonObject["lang"] = SystemSettings.SettingData.instance.language;
		jsonObject["cloudSave"].AsInt = SystemSettings.SettingData.instance.cloudSave;
		jsonObject["nametag"].AsInt = SystemSettings.SettingData.instance.nametag;
		// MD5 of playerID, playerName and dailyRevenueHi joined together; load and
		// OnCloudLoadComplete recompute it and compare it with the stored value for versioned
		// saves.
		jsonObject["hash"] = GameSecurity.EncryptionHash.Md5Sum(instance.playerID+instance.playerName+instance.dailyRevenueHi.ToString());
		
		// Any exception ends the save without notice; if the local write throws, the upload is
		// skipped too.
		try{
			PlayerPrefs.SetString("data",GameSecurity.StringCipher.Encrypt(jsonObject.ToString()));
			ZallaDexLogin.PlayerProfile.uploadSave(jsonObject.ToString(),instance.OnCloudSaveComplete);
		}catch{}
	
	}

	/// <summary>
	/// Shared completion callback for uploads and tutorial queries; their results are not used.
	/// </summary>
	private void OnCloudSaveComplete(string error, string message)
	{

	}

	/// <summary>
	/// Runs only when the cloudSave setting is 1 and an access token exists; the reply arrives
	/// later in OnCloudLoadComplete.
	/// </summary>
	public static void CloudLoad()
	{
		if(SystemSettings.SettingData.instance.cloudSave != 1 || ZallaDexLogin.PlayerProfile.AccessToken == null)
			return;
		
		cloudLoading = true;
		ZallaDexLogin.PlayerProfile.downloadSave(instance.OnCloudLoadComplete);
	}

	/// <summary>
	/// Handles both a cloud download and load()'s re-entry with local JSON. A reply with an error,
	/// no text, or fewer than 10 characters, or one that does not parse as a JSON object, changes
	/// nothing.
	/// </summary>
	private void OnCloudLoadComplete(string error, string message)
	{
		cloudLoading = false;
		if(error != null || message == null || message.Length < 10)
			return;
		
		SimpleJSON.JSONClass jsonObject;
		try{
			jsonObject = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(message);
		}catch{
			// Not a JSON object: the local data stays.
			return;
		}
		
		// Versioned saves, or text not ending in '}', must pass the hash check. On a mismatch or
		// exception the three identity fields are put back and the encrypted local "data" is
		// parsed instead; if there is none, or it fails to parse, the method returns.
		if(jsonObject["saveVersion"].AsInt > 0 || message[message.Length-1] != '}')
		{
			// A rejected cloud save leaves the player's id, name and best day as they were.
			string keptID = instance.playerID, keptName = instance.playerName;
			int keptHi = instance.dailyRevenueHi;
			try 
			{
				instance.playerID = jsonObject["playerID"];
				instance.playerName = jsonObject["playerName"];
				instance.dailyRevenueHi = jsonObject["dailyRevenueHi"].AsInt;
				if((string)jsonObject["hash"] != GameSecurity.EncryptionHash.Md5Sum(instance.playerID+instance.playerName+instance.dailyRevenueHi.ToString()))
					throw new System.Exception();
			}catch{
				instance.playerID = keptID;
				instance.playerName = keptName;
				instance.dailyRevenueHi = keptHi;
				if(!PlayerPrefs.HasKey("data"))
					return;
				
				try{
					jsonObject = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(GameSecurity.StringCipher.Decrypt(PlayerPrefs.GetString("data")));
				}catch{
					return;
				}
			}
		}
		
		// A "lang" key is taken as the marker of a complete save; without it no field changes.
		if(jsonObject["lang"] != null)
		{

			instance.items = jsonObject["items"].AsInt;
			if(jsonObject["foodExpire"] != null)
				instance.foodExpire = DateTime.ParseExact(jsonObject["foodExpire"],"MM-dd-yyyy HH:mm:ss",DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);

			instance.currentEvent = (FarmEventEnum)jsonObject["currentEvent"].AsInt;
			instance.eventArg = jsonObject["eventArg"].AsInt;
			if(jsonObject["eventTime"] != null)
				instance.eventTime = DateTime.ParseExact(jsonObject["eventTime"],"MM-dd-yyyy HH:mm:ss",DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);

			instance.curse = jsonObject["curse"].AsInt;
			if(jsonObject["curseTime"] != null)
				instance.curseTime = DateTime.ParseExact(jsonObject["curseTime"],"MM-dd-yyyy HH:mm:ss",DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);

			for(int i=0;i<instance.eventOccurred.Length;i++)
			{
				instance.eventOccurred[i] = jsonObject["eventOccurred"][i].AsInt;
			}
			instance.dailyRevenue = jsonObject["dailyRevenue"].AsInt;
			// Overwritten here from whichever object was chosen, cloud or local.
			instance.dailyRevenueHi = jsonObject["dailyRevenueHi"].AsInt;
			instance.salesDate = jsonObject["salesDate"];
			instance.sheepSoldTotal = jsonObject["sheepSoldTotal"].AsInt;
			instance.revenueTotal = jsonObject["revenueTotal"].AsInt;

			instance.currentMission = (ShepherdMissionEnum) jsonObject["currentMission"].AsInt;
			instance.missionProgress = jsonObject["missionProgress"].AsInt;

			instance.totalPlayingTime.setTime(jsonObject["totalPlayingTime"].AsFloat);

			// A save with no timeStamp uses server time, so AddSheep sees zero hours away and
			// applies no decay.
			if (jsonObject["timeStamp"] == null)
			{
				instance.timeStamp = ZallaDexLogin.PlayerProfile.ServerTime;
			}
			else
			{
				instance.timeStamp = DateTime.ParseExact(jsonObject["timeStamp"],"MM-dd-yyyy HH:mm:ss",DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);
			}

			SystemSettings.SettingData.instance.sfxVolume = jsonObject["sound"].AsFloat;
			SystemSettings.SettingData.instance.musicVolume = jsonObject["music"].AsFloat;
			SystemSettings.SettingData.instance.language = jsonObject["lang"];
			SystemSettings.SettingData.instance.cloudSave = jsonObject["cloudSave"].AsInt;
			if(jsonObject["nametag"] != null)
				SystemSettings.SettingData.instance.nametag = jsonObject["nametag"].AsInt;


			// The language text and the volumes are reloaded after the settings change so they
			// take effect at once.
			TextLocalization.Language.loadFromResources("Text/" + SystemSettings.SettingData.instance.language);
			SystemSettings.SoundSettings.updateVolume();
			
			// Stored last; AddSheep reads each sheep's entry from this object.
			instance.saveJSON = jsonObject;
		}
	}

	/// <summary>
	/// Overwrites level, xp, currencies and tutorialStage from server stats. The keys here are
	/// tickC and tickG, not the ticketC and ticketG used in the save. tutorialStage is set
	/// directly, so unlike SetTutorialStage it can move backwards.
	/// </summary>
	public static void UpdateStats(SimpleJSON.JSONClass json)
	{
		if(json == null)
			return;
		
		instance.level = json["playerLvl"].AsInt;
		instance.xp = json["xp"].AsInt;
		instance.coin = json["coin"].AsInt;
		instance.gem = json["gem"].AsInt;
		instance.ticketC = json["tickC"].AsInt;
		instance.ticketG = json["tickG"].AsInt;
		instance.tutorialStage = json["tutorialStage"].AsInt;
	}

	/// <summary>
	/// Decrypts and parses "data". For a versioned save the hash must match; on success the raw
	/// text is copied to "backup". Any failure falls back to "backup", which is parsed without a
	/// hash check and written back to "data". If there is no backup, or it fails too, the method
	/// returns with nothing changed. Level, xp and currencies are not read here.
	/// </summary>
	public static void load()
	{
		if (!PlayerPrefs.HasKey ("data"))
			return;
		
		string data = PlayerPrefs.GetString ("data");
		string dataDecrypt;
		SimpleJSON.JSONClass jsonObject = new SimpleJSON.JSONClass();
		try
		{
			dataDecrypt = GameSecurity.StringCipher.Decrypt(data);
			jsonObject = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(dataDecrypt);
			if(jsonObject["saveVersion"].AsInt > 0)
			{
				instance.playerID = jsonObject["playerID"];
				instance.playerName = jsonObject["playerName"];
				instance.dailyRevenueHi = jsonObject["dailyRevenueHi"].AsInt;
				if((string)jsonObject["hash"] != GameSecurity.EncryptionHash.Md5Sum(instance.playerID+instance.playerName+instance.dailyRevenueHi.ToString()))
					throw new System.Exception();
				PlayerPrefs.SetString("backup",data);
			}
			else
			{
				PlayerPrefs.SetString("backup",data);
			}
		}
		catch
		{
			if(PlayerPrefs.HasKey("backup"))
			{
				data = PlayerPrefs.GetString ("backup");
				try
				{
					dataDecrypt = GameSecurity.StringCipher.Decrypt(data);
					jsonObject = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(dataDecrypt);
					PlayerPrefs.SetString("data",data);
				}
				catch{
					return;
				}
			}else{
				return;
			}
		}

		if (jsonObject != null && jsonObject["lang"] != null) 
		{
			instance.playerID = jsonObject["playerID"];
			instance.playerName = jsonObject["playerName"];
			instance.fbID = jsonObject["fbID"];
			instance.googleID = jsonObject["googleID"];
			
			// A missing key yields null, which is replaced with an empty string to match the
			// constructor's defaults.
			if(instance.fbID == null)
				instance.fbID = string.Empty;
			
			if(instance.googleID == null)
				instance.googleID = string.Empty;

			SystemSettings.SettingData.instance.sfxVolume = jsonObject["sound"].AsFloat;
			SystemSettings.SettingData.instance.musicVolume = jsonObject["music"].AsFloat;
			SystemSettings.SettingData.instance.language = jsonObject["lang"];
			SystemSettings.SettingData.instance.cloudSave = jsonObject["cloudSave"].AsInt;
			if(jsonObject["nametag"] != null)
				SystemSettings.SettingData.instance.nametag = jsonObject["nametag"].AsInt;
			instance.tutorialStage = jsonObject["tutorialStage"].AsInt;
			// The rest of the farm (items, events, missions, revenue, timeStamp) is restored as a cloud load does.
			instance.OnCloudLoadComplete(null, jsonObject.ToString());
		}
	}
}
