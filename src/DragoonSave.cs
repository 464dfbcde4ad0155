/*
 * Holds the player's profile, currencies and regenerating energy in a lazily created singleton,
 * and persists them. save writes a JSON record with an MD5 hash over id, name, coin and gem,
 * encrypted into PlayerPrefs under "data", and uploads the plain JSON. load reads "data" back and
 * falls back to "backup" when decryption, parsing or the hash check fails. OnCloudLoadComplete
 * applies a downloaded record with the same checks. UpdateStats overwrites balances and energy
 * from server JSON, and the hero and pet members look entries up in PlayerProfile's lists through
 * the first deck.
 */
using System;
using UnityEngine;
using GameSecurity;
using SimpleJSON;
using ZallaDexLogin;
using SystemSettings;

public class DragoonSave
{
	private static DragoonSave _instance;

	public string playerID,playerName, fbID, googleID;
	public int tutorialStage;
	public safeInt level, xp, coin, gem, ticketC, ticketG, erg1Actual, erg1max;
	public DateTime ergTime1;
	public safeInt selectedChar;

	public int distance, score;
	public LogTime totalPlayingTime;
	public DateTime timeStamp;
	public DateTime saveTime;
	/// <summary>
	/// True from the moment CloudLoad issues a download until OnCloudLoadComplete runs.
	/// </summary>
	public static bool cloudLoading;

	/// <summary>
	/// Maps a character index to a hero type code; GetHeroID and HasHero index this array directly,
	/// so chr must be 0, 1 or 2.
	/// </summary>
	private static string[] heroType = new string[] { "H001", "H002", "H003" };

	private JSONClass saveJSON;

	public static DragoonSave instance
	{
		get
		{
			if(_instance==null)
			{
				_instance = new DragoonSave();
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Defaults for a player with no saved data: level 1, 1000 coins, 10 gems and no energy.
	/// </summary>
	public DragoonSave()
	{
		playerID= string.Empty;
		playerName = string.Empty;
		fbID = string.Empty;
		googleID = string.Empty;
		level = 1;
		coin = 1000;
		gem = 10;
		xp = 0;
		erg1Actual = 0;
		erg1max = 0;
		selectedChar = 0;
		ticketC = 0;
		ticketG = 0;
		totalPlayingTime = new LogTime(36f, .01f);
		totalPlayingTime.renameLooper("Total Playing Time");
		saveJSON = new JSONClass();
	}
	
	/// <summary>
	/// Energy regenerates one point per 480 seconds, up to erg1max, and is applied lazily when
	/// read. For example, with 2 of 5 and 1000 s since ergTime1, this gives 2 points, making 4.
	/// ergTime1 then moves to 40 s ago (1000 % 480), so partial progress toward the next point is
	/// kept.
	/// </summary>
	public int erg1
	{
		get{
			// At or above the cap no regeneration is applied, and a value above erg1max is
			// returned unchanged.
			if(erg1Actual>=erg1max)
			{
				return erg1Actual;
			}
			int elapsed = (int)(PlayerProfile.ServerTime - ergTime1).TotalSeconds;
			int energy = elapsed/(8*60);
			if(energy>0)
			{
				erg1Actual = Mathf.Min(erg1Actual+energy,erg1max);
				ergTime1 = PlayerProfile.ServerTime.AddSeconds(-(elapsed % (8 * 60)));
			}
			return erg1Actual;
		}
		set{
			// Only when energy was full does dropping below the cap start the regeneration clock
			// now; otherwise the running clock is kept. The value is not clamped to erg1max.
			if(erg1Actual>=erg1max)
			{
				erg1Actual=value;

				if(erg1Actual<erg1max)
				{
					ergTime1=PlayerProfile.ServerTime;

				}
			}
			else
			{
				erg1Actual=value;
			}

			if (DragoonTown.instance != null)
				DragoonTown.instance.updateHUD();
		}
	}

	/// <summary>
	/// Seconds until the next point, or 0 when full. For example, 100 s since ergTime1 gives 380.
	/// It does not apply regeneration itself, so it relies on erg1 having rebased ergTime1.
	/// </summary>
	public int erg1Next
	{
		get{
			if(erg1Actual>=erg1max)
			{
				return 0;
			}
			return (8*60)-(int)(PlayerProfile.ServerTime - ergTime1).TotalSeconds;

		}
	}
	
	/// <summary>
	/// An unrecognised currency is never affordable.
	/// </summary>
	public static bool canAfford(ItemCost cost)
	{
		switch(cost.currency)
		{
		case InGameCurrency.coin:	return instance.coin >= cost.amount;
		case InGameCurrency.gem:	return instance.gem >= cost.amount;
		case InGameCurrency.tickC:	return instance.ticketC >= cost.amount;
		case InGameCurrency.tickG:	return instance.ticketG >= cost.amount;
		default:					return false;
		}
	}
	/// <summary>
	/// pay does not call canAfford itself; it subtracts whatever amount it is given.
	/// </summary>
	public static void pay(ItemCost cost)
	{
		switch(cost.currency)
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
		
		if(DragoonTown.instance != null)
			DragoonTown.instance.updateHUD();
	}
	/// <summary>
	/// The amount is added as given, so a negative amount lowers the balance.
	/// </summary>
	public static void earnCurrency(InGameCurrency currency, int amount)
	{
		switch(currency)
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
		
		if(DragoonTown.instance != null)
			DragoonTown.instance.updateHUD();
	}

	public static void save()
	{
		JSONClass data = new JSONClass();
		// Version 1 marks a hashed record; load and OnCloudLoadComplete verify the hash only when
		// saveVersion is above 0.
		data["saveVersion"].AsInt = 1;
		
		data["playerID"] = instance.playerID;
		data["playerName"] = instance.playerName;
		data["fbID"] = instance.fbID;
		data["googleID"] = instance.googleID;
		
		data["level"].AsInt = instance.level;
		data["xp"].AsInt = instance.xp;
		data["coin"].AsInt = instance.coin;
		data["gem"].AsInt = instance.gem;
		data["ticketC"].AsInt = instance.ticketC;
		data["ticketG"].AsInt = instance.ticketG;
		data["selectedChar"].AsInt = instance.selectedChar;
		data["tutorialStage"].AsInt = instance.tutorialStage;
		
		// saveTime uses the device clock, while the stored timeStamp uses server time in the
		// format that OnCloudLoadComplete parses back.
		instance.saveTime = DateTime.Now;
        data["timeStamp"] = PlayerProfile.ServerTime.ToString("MM-dd-yyyy HH:mm:ss");
		data["sound"].AsFloat = SettingData.instance.sfxVolume;
		data["music"].AsFloat = SettingData.instance.musicVolume;
		data["sensitivity"].AsFloat = SettingData.instance.sensitivity;
		data["lang"] = SettingData.instance.language;
		data["cloudSave"].AsInt = SettingData.instance.cloudSave;
		data["nametag"].AsInt = SettingData.instance.nametag;
		
		// load recomputes this from the stored coin and gem strings, so the hash only matches when
		// those values serialise the same way.
		data["hash"] = EncryptionHash.Md5Sum(instance.playerID+instance.playerName+instance.coin.ToString()+instance.gem.ToString());
		
		try
		{
		// The local copy is encrypted, but the upload sends the plain JSON. If anything in this
		// block throws, the upload is skipped and nothing is reported.
		PlayerPrefs.SetString("data",StringCipher.Encrypt(data.ToString()));
		PlayerProfile.uploadSave(data.ToString(),instance.OnCloudSaveComplete);
		}
		catch(Exception e)
		{
		}
	}

	void OnCloudSaveComplete(string error, string message)
	{
	}

	public static void CloudLoad()
	{
		// A download is requested only when cloud saving is set to 1 and an access token exists.
		if(SettingData.instance.cloudSave==1 && PlayerProfile.AccessToken!=null)
		{
			cloudLoading = true;
			PlayerProfile.downloadSave(instance.OnCloudLoadComplete);
		}
	}

	void OnCloudLoadComplete(string error, string message)
	{
		cloudLoading = false;

		// cloudLoading is already cleared, so an error, a null message or a message shorter than
		// 10 characters ends loading with nothing applied.
		if(error!=null || message==null || message.Length<10)
			return;

		JSONClass data = (JSONClass)JSONClass.Parse(message);
		if(data["saveVersion"].AsInt > 0 || message[message.Length-1] != '}')
		{
			// A rejected cloud save leaves the player's id and name as they were.
			string keptID = instance.playerID, keptName = instance.playerName;
			try{
				instance.playerID = data["playerID"];
				instance.playerName = data["playerName"];
				// A hash mismatch jumps to the catch, which restores the id and name and replaces
				// the cloud record with the local "data" record.
				if((string)data["hash"] != EncryptionHash.Md5Sum(instance.playerID+instance.playerName+(string)data["coin"]+(string)data["gem"]))
					throw new System.Exception();
			}
			catch(Exception e)
			{
				instance.playerID = keptID;
				instance.playerName = keptName;
				if(PlayerPrefs.HasKey("data"))
				{
					try
					{
						data = (JSONClass)JSONClass.Parse(StringCipher.Decrypt(PlayerPrefs.GetString("data")));
					}
					catch(Exception er)
					{
						// If the local record cannot be decrypted or parsed, nothing is applied.
						return;
					}
				}
				else
				{
					return;
				}
			}
		}

		// Only records carrying "lang" are applied; any other parsed record is ignored.
		if(data["lang"] != null)
		{
			instance.totalPlayingTime.setTime(data["totalPlayingTime"].AsFloat);
			if(data["timeStamp"]==null)
			{
				instance.timeStamp = PlayerProfile.ServerTime;
			}
			else
			{
				// Parses the same "MM-dd-yyyy HH:mm:ss" format that save writes.
				instance.timeStamp = DateTime.ParseExact(data["timeStamp"], "MM-dd-yyyy HH:mm:ss", System.Globalization.DateTimeFormatInfo.CurrentInfo, System.Globalization.DateTimeStyles.None);
			}
			
			SettingData.instance.sfxVolume = data["sound"].AsFloat;
			SettingData.instance.musicVolume = data["music"].AsFloat;
			SettingData.instance.language = data["lang"];
			SettingData.instance.sensitivity = data["sensitivity"].AsFloat;
			
			// Reloads localized text for the restored language and reapplies the restored volumes.
			TextLocalization.Language.loadFromResources("Text/"+SettingData.instance.language);
			SoundSettings.updateVolume();
			
			saveJSON = data;
		}
	}

	public static void UpdateStats(JSONClass json)
	{
		if(json==null)
			return;

		// The server uses its own key names ("playerLvl", "tickC", "tickG"), which differ from the
		// local save's keys.
		instance.level = json["playerLvl"].AsInt;
		instance.xp = json["xp"].AsInt;
		instance.coin = json["coin"].AsInt;
		instance.gem = json["gem"].AsInt;
		instance.ticketC = json["tickC"].AsInt;
		instance.ticketG = json["tickG"].AsInt;
		instance.tutorialStage = json["tutorialStage"].AsInt;
		instance.score = json["score"].AsInt;
		instance.distance = json["distance"].AsInt;
		instance.erg1Actual = json["erg1"].AsInt;
		instance.erg1max = json["erg1max"].AsInt;

		// ergTime1 uses "yyyy-MM-dd HH:mm:ss", unlike the save timeStamp. If parsing fails, it is
		// set a year back, so the next read of erg1 refills energy to erg1max.
		if(!System.DateTime.TryParseExact( json["ergTime1"], 
           "yyyy-MM-dd HH:mm:ss",
           System.Globalization.DateTimeFormatInfo.CurrentInfo, 
           System.Globalization.DateTimeStyles.None,
           out instance.ergTime1))
		{
			instance.ergTime1 = PlayerProfile.ServerTime.AddYears(-1);
		}
	}

	public static void load()
	{
		if(!PlayerPrefs.HasKey("data"))
			return;

		string str = PlayerPrefs.GetString("data");
		string decryptedStr;
		JSONClass data = new JSONClass();
		try
		{
			decryptedStr = StringCipher.Decrypt(str);
			data = (JSONClass)JSONClass.Parse(decryptedStr);
			// The raw encrypted string is copied to "backup" only after decryption, parsing and,
			// for versioned records, the hash check have succeeded. That way "backup" always holds
			// a string that passed the checks.
			if(data["saveVersion"].AsInt>0)
			{
				instance.playerID = data["playerID"];
				instance.playerName = data["playerName"];
				if((string)data["hash"] != EncryptionHash.Md5Sum(instance.playerID+instance.playerName+(string)data["coin"]+(string)data["gem"]))
					throw new System.Exception();
				PlayerPrefs.SetString("backup",str);
			}
			else
			{
				PlayerPrefs.SetString("backup",str);
			}
		}
		catch(Exception e)
		{
			// The backup is restored into "data" without a second hash check, since it was only
			// ever written after the checks above.
			if(PlayerPrefs.HasKey("backup"))
			{
				str = PlayerPrefs.GetString("backup");
				try
				{
					decryptedStr = StringCipher.Decrypt(str);
					data = (JSONClass)JSONClass.Parse(decryptedStr);
					PlayerPrefs.SetString("data",str);
				}
				catch
				{
					return;
				}
			}
			else
				return;
		}

		if(data != null && data["lang"] != null)
		{
			instance.playerID = data["playerID"];
			instance.playerName = data["playerName"];
			instance.fbID = data["fbID"];
			instance.googleID = data["googleID"];
			// Missing account ids become empty strings, matching the constructor defaults.
			if(instance.fbID==null)
				instance.fbID = string.Empty;
			if(instance.googleID==null)
				instance.googleID = string.Empty;

			instance.selectedChar = data["selectedChar"].AsInt;
			
			SettingData.instance.sfxVolume = data["sound"].AsFloat;
			SettingData.instance.musicVolume = data["music"].AsFloat;
			SettingData.instance.language = data["lang"];
			SettingData.instance.sensitivity = data["sensitivity"].AsFloat;
			SettingData.instance.cloudSave = data["cloudSave"].AsInt;
			// Records without "nametag" keep the current setting.
			if(data["nametag"] != null)
				SettingData.instance.nametag = data["nametag"].AsInt;
			instance.tutorialStage = data["tutorialStage"].AsInt;
			instance.saveJSON = data;
		}
	}
	
	/// <summary>
	/// Returns the id of the first hero whose type matches the character's code, or 0 when the
	/// player has none.
	/// </summary>
	public static int GetHeroID(int chr)
	{
		for(int i=0; i<PlayerProfile.HeroList.Length; i++)
		{
			if(PlayerProfile.HeroList[i].type == heroType[chr])
				return PlayerProfile.HeroList[i].id;
		}
		return 0;
	}

	public static bool HasHero(int chr)
	{
		for(int i=0; i<PlayerProfile.HeroList.Length; i++)
		{
			if(PlayerProfile.HeroList[i].type == heroType[chr])
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Uses the first deck's hero; an empty deck or an id not in HeroList yields a new default
	/// Hero.
	/// </summary>
	public static Hero CurrentHero
	{
		get { 
			if (PlayerProfile.DeckList.Length < 1)
				return new Hero();
			return GetHero(PlayerProfile.DeckList[0].hero); }
	}
	
	static Hero GetHero (int id)
	{
		for(int i=0; i<PlayerProfile.HeroList.Length; i++)
		{
			if(id == PlayerProfile.HeroList[i].id)
				return PlayerProfile.HeroList[i];
		}
		return new Hero();
	}
	
	/// <summary>
	/// Refers to the pet in slot 0 of the first deck. The getter falls back to a new Pet when no
	/// match is found, and the setter replaces the matching PetList entry and does nothing when
	/// none matches.
	/// </summary>
	public static Pet leftPet
	{
		get
		{
			for(int i=0; i<PlayerProfile.PetList.Length; i++)
			{
				if(PlayerProfile.PetList[i].id == PlayerProfile.DeckList[0].pets[0])
					return PlayerProfile.PetList[i];
			}
			return new Pet();
		}
		set
		{
			for(int i=0; i<PlayerProfile.PetList.Length; i++)
			{
				if(PlayerProfile.PetList[i].id == PlayerProfile.DeckList[0].pets[0])
				{
					PlayerProfile.PetList[i] = value;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Same lookup and replacement as leftPet, but for slot 1 of the first deck's pets.
	/// </summary>
	public static Pet rightPet
	{
		get
		{
			for(int i=0; i<PlayerProfile.PetList.Length; i++)
			{
				if(PlayerProfile.PetList[i].id == PlayerProfile.DeckList[0].pets[1])
					return PlayerProfile.PetList[i];
			}
			return new Pet();
		}
		set{

			for(int i=0; i<PlayerProfile.PetList.Length; i++)
			{
				if(PlayerProfile.PetList[i].id == PlayerProfile.DeckList[0].pets[1])
				{
					PlayerProfile.PetList[i] = value;
					return;
				}
			}
		}
	}
}
