/*
 * Clears any famine or curse that has run out, may roll one random farm event based on the hours
 * the player was away, then works through the pet list one pet per frame. For each pet it ages it
 * from its stored birth time, updates its status or type on the server and spawns its prefab.
 * Protective items can cancel an event and may break. Food held while away shifts every pet's
 * birth time forward, and ghost pets raise the chance of a curse. Other scripts reach the spawner
 * through static members that read the instance set in Awake, and spawned sheep and items share
 * one cycling list of offsets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZallaDexLogin;
using SimpleJSON;
using System.Globalization;

public class SheepSpawner : MBehaviour {
	
	/// <summary>
	/// Set in Awake; every static member below reads it, so none of them can be used before this
	/// component has woken.
	/// </summary>
	static SheepSpawner instance;
	public float spawnRadius;
	/// <summary>
	/// Every sheep made by SpawnSheep is appended here; nothing in this class removes entries.
	/// </summary>
	public System.Collections.Generic.List<Sheep> sheeps = new System.Collections.Generic.List<Sheep>();
	
	public Transform CamTrans;
	public float feedSpawnRad;
	/// <summary>
	/// Indexed by eventArg during a famine, which is drawn from 0 to 8, so the array needs nine
	/// entries.
	/// </summary>
	public BuyFeedButton[] feeds = new BuyFeedButton[9];
	public GameObject sheepEmo;
	public UISprite cross;
	
	public static GameObject SheepEmo {
		get {
			return instance.sheepEmo;
		}
	}
	
	public GameObject sunnyDoll;
	public static GameObject SunnyDoll {
		get {
			return instance.sunnyDoll;
		}
	}
	
	public GameObject vaccine;
	public static GameObject Vaccine {
		get {
			return instance.vaccine;
		}
	}
	
	public GameObject savingplan;
	public static GameObject SavingPlan {
		get {
			return instance.savingplan;
		}
	}
	
	/// <summary>
	/// Fourteen fixed horizontal offsets handed out in turn by spawnPoint; several repeat or sit
	/// close together, and the random circle added in SpawnSheep separates them.
	/// </summary>
	Vector2[] _spawnPoinList = new Vector2[] {
		new Vector2(0,0),
		new Vector2(0,0),
		
		new Vector2(-4, 0),
		new Vector2(-3, 0),
		
		new Vector2(5, 0),
		new Vector2(7, 0),
		
		new Vector2(10, 0),
		new Vector2(11, 0),
		new Vector2(12, 0),
		new Vector2(13, 0),
		new Vector2(14, 0),
		new Vector2(15, 0),
		new Vector2(16, 0),
		new Vector2(17, 0),
	};
	/// <summary>
	/// Starts at -1 so the first read of spawnPoint returns entry 0.
	/// </summary>
	int _spIdx = -1;
	
	public GameObject famine;
	public GameObject snow;
	public GameObject rain;
	
	/// <summary>
	/// Reading this property advances the cursor, so every read, including those in AddItem, uses
	/// up an offset; after entry 13 it wraps to 0, so the fifteenth read reuses the first offset.
	/// </summary>
	Vector2 spawnPoint {
		get {
			_spIdx++;
			if(_spIdx >= _spawnPoinList.Length) {
				_spIdx = 0;
			}
			return _spawnPoinList[_spIdx];
		}
	}
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Famine and curse are cleared first once their time has passed, so a stale famine does not
	/// block the event roll below, which only runs when no event is current.
	/// </summary>
	void Start () {
		if(SaveData.instance.currentEvent == FarmEventEnum.famine && PlayerProfile.ServerTime >= SaveData.instance.eventTime) {
			SaveData.instance.currentEvent = FarmEventEnum.none;
		}
		
		if(SaveData.instance.curse > 0 && PlayerProfile.ServerTime >= SaveData.instance.curseTime) {
			SaveData.instance.curse = 0;
		}
		
		FarmController.LogTab(TextLocalization.Language.text("welcomeBack"));
		
		// The roll needs level above 3 and tutorial stage above 20. Its chance grows with hours
		// since the last save as 1 - e^(-0.02922 * hours), so 10 hours gives about 0.25 and 24
		// hours about 0.50.
		if(SaveData.instance.currentEvent == FarmEventEnum.none && SaveData.instance.level > 3 && SaveData.instance.tutorialStage > 20) {
			float hoursAway = (float) (PlayerProfile.ServerTime - SaveData.instance.timeStamp).TotalHours ;
			float probability = 1f - Mathf.Exp(-0.00974f * hoursAway * 3f);
			if(UnityEngine.Random.value <= probability) {
				// The int overload of Random.Range excludes its upper bound, so this draws 1 to 5
				// and each of the five cases below is equally likely.
				SaveData.instance.currentEvent = (FarmEventEnum)UnityEngine.Random.Range(1, 6);
				switch(SaveData.instance.currentEvent) {
				case FarmEventEnum.rain:
					// Each protective item works the same way: half the time it cancels the event,
					// and a separate 12.5% roll destroys the item whether or not it helped. Rain
					// and snow switch on their effect object here; famine's is switched on further
					// down, so a famine carried over from an earlier session is shown too.
					if(SaveData.instance.HasItem(FarmItem.sunny)) {
						if(UnityEngine.Random.value > 0.5f) {
							FarmController.LogTab(TextLocalization.Language.text("rainPrevented"));
							SaveData.instance.currentEvent = FarmEventEnum.none;
						} else {
							FarmController.LogTab(TextLocalization.Language.text("rain"));
							rain.SetActive(true);
						}
						if(UnityEngine.Random.value < 0.125f) {
							FarmController.LogTab(TextLocalization.Language.text("sunnyBroken"));
							SaveData.instance.RemoveItem(FarmItem.sunny);
						}
					} else {
						FarmController.LogTab(TextLocalization.Language.text("rain"));
						rain.SetActive(true);
					}
					break;
				case FarmEventEnum.snow:
					if(SaveData.instance.HasItem(FarmItem.sunny)) {
						if(UnityEngine.Random.value > 0.5f) {
							FarmController.LogTab(TextLocalization.Language.text("snowPrevented"));
							SaveData.instance.currentEvent = FarmEventEnum.none;
						} else {
							FarmController.LogTab(TextLocalization.Language.text("snow"));
							snow.SetActive(true);
						}
						if(UnityEngine.Random.value < 0.125f) {
							FarmController.LogTab(TextLocalization.Language.text("sunnyBroken"));
							SaveData.instance.RemoveItem(FarmItem.sunny);
						}
					} else {
						FarmController.LogTab(TextLocalization.Language.text("snow"));
						snow.SetActive(true);
					}
					break;
				case FarmEventEnum.famine:
					if(SaveData.instance.HasItem(FarmItem.saving)) {
						
						if(UnityEngine.Random.value > 0.5f) {
							FarmController.LogTab(TextLocalization.Language.text("faminePrevented"));
							SaveData.instance.currentEvent = FarmEventEnum.none;
						} else {
							FarmController.LogTab(TextLocalization.Language.text("famine"));
						}
						if(UnityEngine.Random.value < 0.125f) {
							FarmController.LogTab(TextLocalization.Language.text("savingBroken"));
							SaveData.instance.RemoveItem(FarmItem.saving);
						}
					} else {
						FarmController.LogTab(TextLocalization.Language.text("famine"));
					}
					break;
				case FarmEventEnum.hygene:
					if(SaveData.instance.HasItem(FarmItem.cleaner)) {
						if(UnityEngine.Random.value > 0.5f) {
							FarmController.LogTab(TextLocalization.Language.text("hygenePrevented"));
							SaveData.instance.currentEvent = FarmEventEnum.none;
						} else {
							FarmController.LogTab(TextLocalization.Language.text("hygene"));
						}
						if(UnityEngine.Random.value < 0.125f) {
							FarmController.LogTab(TextLocalization.Language.text("cleanerBroken"));
							SaveData.instance.RemoveItem(FarmItem.cleaner);
						}
					} else {
						FarmController.LogTab(TextLocalization.Language.text("hygene"));
					}
					break;
				case FarmEventEnum.wolf:
					if(SaveData.instance.HasItem(FarmItem.dog)) {
						if(UnityEngine.Random.value > 0.5f) {
							FarmController.LogTab(TextLocalization.Language.text("wolfPrevented"));
							SaveData.instance.currentEvent = FarmEventEnum.none;
						} else {
							FarmController.LogTab(TextLocalization.Language.text("wolf"));
						}
						if(UnityEngine.Random.value < 0.125f) {
							FarmController.LogTab(TextLocalization.Language.text("dogBroken"));
							SaveData.instance.RemoveItem(FarmItem.dog);
						}
					} else {
						FarmController.LogTab(TextLocalization.Language.text("wolf"));
					}
					break;
				}
				
				// Only a famine that was not prevented gets a blocked feed and a 30 minute
				// deadline; Start clears it once that time has passed.
				if(SaveData.instance.currentEvent == FarmEventEnum.famine) {
					SaveData.instance.eventArg = UnityEngine.Random.Range(0, 9);
					SaveData.instance.eventTime = PlayerProfile.ServerTime.AddMinutes(30d);
				}
			} else {
				FarmController.LogTab(TextLocalization.Language.text("noEvent"));
			}
		}
		
		// eventArg picks one of the nine feed buttons; the cross is laid over it and its collider
		// is turned off, so that feed cannot be bought while the famine lasts.
		if(SaveData.instance.currentEvent == FarmEventEnum.famine) {
			famine.SetActive(true);
			cross.enabled = true;
			cross.transform.position = feeds[SaveData.instance.eventArg].transform.position;
			feeds[SaveData.instance.eventArg].collider.enabled = false;
		}
		
		// Each pet in ghost status adds 0.1, so three ghosts give a 30% chance of a 23 hour curse;
		// with ten or more the roll all but always succeeds.
		if(SaveData.instance.curse == 0) {
			float curseChance = 0f;
			for(int i = 0; i < PlayerProfile.PetList.Length; i++) {
				if(PlayerProfile.PetList[i].status == 4) {
					curseChance += 0.1f;
				}
			}
			if(UnityEngine.Random.value < curseChance) {
				FarmController.LogTab(TextLocalization.Language.text("curse"));
				SaveData.instance.curse = 1;
				SaveData.instance.curseTime = PlayerProfile.ServerTime.AddHours(23d);
			}
		}
		if(SaveData.instance.curse > 0) {
			AddItem("devil");
		}
		
		// minutesFed is the part of the absence covered by food; spawning adds it to each birth
		// time so fed minutes do not count toward age. If the food ran out, only time up to its
		// expiry counts. If it is still good, the whole absence counts, the food item is shown and
		// noHarvest is set.
		if(SaveData.instance.HasItem(FarmItem.food1)) {
			if(PlayerProfile.ServerTime >= SaveData.instance.foodExpire) {
				SaveData.instance.RemoveItem(FarmItem.food1);
				FarmController.LogTab(TextLocalization.Language.text("foodBroken"));
				if(SaveData.instance.foodExpire > SaveData.instance.timeStamp) {
					SaveData.instance.minutesFed = (SaveData.instance.foodExpire - SaveData.instance.timeStamp).TotalMinutes;
				}
			} else {
				SaveData.instance.minutesFed = (PlayerProfile.ServerTime - SaveData.instance.timeStamp).TotalMinutes;
				AddItem("food");
				SaveData.instance.noHarvest = true;
			}
		} else {
			SaveData.instance.minutesFed = 0;
		}
		
		// Started only after event, curse and food state is settled, because the loop reads
		// currentEvent and minutesFed.
		StartCoroutine(spawning());
	}
	
	/// <summary>
	/// Adds the Resources folder prefix and spawns at a random spot around the spawner, without a
	/// list offset.
	/// </summary>
	public static Sheep AddSheep(string sheep) {
		return instance.SpawnSheep("Sheep/" + sheep);
	}
	
	/// <summary>
	/// Handles one pet per frame. Pets with a saved entry in sheepJSON are aged first, then every
	/// pet is spawned with a model chosen from its status. After the loop come the event counter,
	/// item props, mission, tip dialog and the save.
	/// </summary>
	IEnumerator spawning() {
		for(int i = 0; i < PlayerProfile.PetList.Length; i++) {
			// update sheep
			if (SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()] != null) {
				// Example: a pet born 100 minutes ago with minutesFed 30 gets a birth time 70
				// minutes ago; the shifted time is clamped to now and written back, so the shift
				// persists.
				System.DateTime birthTime = System.DateTime.ParseExact(SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["birthtime"], "MM-dd-yyyy HH:mm:ss", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);
				if(SaveData.instance.minutesFed > 0) {
					
					birthTime = birthTime.AddMinutes(SaveData.instance.minutesFed);
					if(birthTime > PlayerProfile.ServerTime) {
						birthTime = PlayerProfile.ServerTime;
					}
					
					SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["birthtime"] = birthTime.ToString("MM-dd-yyyy HH:mm:ss");
				}
				
				TimeSpan deltaTime = PlayerProfile.ServerTime - birthTime;
				float age = (float)deltaTime.TotalMinutes;
				float matureTime = ShephardConfig.SheepCfg[PlayerProfile.PetList[i].type]["growth"].AsFloat;
				// Thresholds are multiples of the growth time. With growth 60, an age of 960 or
				// more turns a pet of status 3 or less into a ghost, 480 or more makes status 0 or
				// 1 old, and 60 or more sends a lamb through the maturing rolls. Checks run from
				// the oldest stage down, so a long absence jumps straight to the furthest stage.
				if(age >= matureTime * 16f && PlayerProfile.PetList[i].status <= 3){ // ghost
					FarmController.LogTab((string)SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["sheepName"] + TextLocalization.Language.text("turnGhost"));
					PlayerProfile.PetList[i].status = 4;
					PlayerProfile.petQuery(new PetQuery(PetAction.updateStatus, PlayerProfile.PetList[i].id, PlayerProfile.PetList[i].status), OnSheepUpdate);
				} else if(age >= matureTime * 8f && PlayerProfile.PetList[i].status <= 1) { // old
					FarmController.LogTab((string)SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["sheepName"] + TextLocalization.Language.text("growOld"));
					PlayerProfile.PetList[i].status = 2;
					PlayerProfile.petQuery(new PetQuery(PetAction.updateStatus, PlayerProfile.PetList[i].id, PlayerProfile.PetList[i].status), OnSheepUpdate);
				} else if (age >= matureTime && PlayerProfile.PetList[i].status == 0) { // mature
					float evoChance = ShephardConfig.SheepCfg[PlayerProfile.PetList[i].type]["evolveChance"].AsFloat;
					int eaten = SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["eaten"].AsInt;
					float happiness = SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["happiness"].AsFloat;
					float health = SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["health"].AsFloat;
					
					// decrease health and happiness for away time 
					deltaTime = PlayerProfile.ServerTime - SaveData.instance.timeStamp.AddMinutes(SaveData.instance.minutesFed);
					// Hours away not covered by food; 20 such hours lower happiness and health by
					// 0.3. These lowered values feed only the rolls below and are not written back
					// to sheepJSON here.
					float awayTime = (float) deltaTime.TotalHours;
					if(awayTime > 0) {
						happiness -= awayTime * 0.015f;
						health -= awayTime * 0.015f;
					}
					
					float sickChance = 1;
					// Mathf.Lerp clamps its fraction to 0..1. For a healthy pet of rank 2 at
					// health 1.0, t is 0.1 and the chance is 0.027. At health 0.4 or below the
					// chance is 0.1 plus 0.03 per rank, so rank 2 gives 0.16.
					if(health > 0.4f) {
						sickChance = Mathf.Lerp(ShephardConfig.SheepCfg[PlayerProfile.PetList[i].type]["rank"].AsFloat * 0.015f, 0f, (health - 0.4f) / 6f);
					} else {
						sickChance = Mathf.Lerp(0.1f, 0.4f, ShephardConfig.SheepCfg[PlayerProfile.PetList[i].type]["rank"].AsFloat * 0.1f);
					}
					
					// Weather, wolf and hygene events add 0.1, and the doll and vaccine each take
					// 0.1 off; a total at or below zero means the pet does not get sick.
					if(SaveData.instance.currentEvent == FarmEventEnum.hygene ||
					   SaveData.instance.currentEvent == FarmEventEnum.wolf ||
					   SaveData.instance.currentEvent == FarmEventEnum.snow || 
					   SaveData.instance.currentEvent == FarmEventEnum.rain){
						sickChance += 0.1f;
					}
					
					if(SaveData.instance.HasItem(FarmItem.doll)) {
						sickChance -= 0.1f;
						if(UnityEngine.Random.value < 0.025f) {
							FarmController.LogTab(TextLocalization.Language.text("dollBroken"));
							SaveData.instance.RemoveItem(FarmItem.doll);
						}
					}
					
					if(SaveData.instance.HasItem(FarmItem.vaccine)) {
						sickChance -= 0.1f;
						if(UnityEngine.Random.value < 0.0125f) {
							FarmController.LogTab(TextLocalization.Language.text("vaccineBroken"));
							SaveData.instance.RemoveItem(FarmItem.vaccine);
						}
					}
					
					if(UnityEngine.Random.value < sickChance) {
						PlayerProfile.PetList[i].status = 3; // sick
						FarmController.LogTab((string)SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["sheepName"] + TextLocalization.Language.text("getSick"));
					} else {
						PlayerProfile.PetList[i].status = 1; // adult
						FarmController.LogTab((string)SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["sheepName"] + TextLocalization.Language.text("growUp"));
						ShepherdMission.AddGrow();
						// The first lamb grown up ends the tutorial's wait (stage 1) and asks for a sale.
						if(SaveData.instance.tutorialStage == 1){
							SaveData.SetTutorialStage(2);
							ShepherdTutorial.instance.Load(2);
						}
					}
					
					// Status is sent before any evolution, and the evolve roll runs for sick and
					// adult pets alike. Happiness above 0.4 raises the chance: evoChance 0.1 with
					// happiness 0.7 gives 0.3. A type with evoChance 0 never evolves.
					PlayerProfile.petQuery(new PetQuery(PetAction.updateStatus, PlayerProfile.PetList[i].id, PlayerProfile.PetList[i].status), OnSheepUpdate);
					if(evoChance > 0 && UnityEngine.Random.value < evoChance + (happiness - 0.4f) * 0.66667f) { // evolve
						PlayerProfile.PetList[i].type = ShephardConfig.SheepCfg[PlayerProfile.PetList[i].type]["evolve"];
						PlayerProfile.petQuery(new PetQuery(PetAction.updateType, PlayerProfile.PetList[i].id, PlayerProfile.PetList[i].type), OnSheepUpdate);
						FarmController.LogTab((string)SaveData.instance.sheepJSON[PlayerProfile.PetList[i].id.ToString()]["sheepName"] + TextLocalization.Language.text("evoleTo").Replace("NN", TextLocalization.Language.text(PlayerProfile.PetList[i].type)));
						ShepherdMission.AddEvolve();
					}
				}
			} 
			
			// generate sheep
			
			string model = PlayerProfile.PetList[i].type;
			// Lambs use the child model named in the type's config, statuses 2 and 4 use fixed
			// prefabs, and every other status uses the type itself.
			switch(PlayerProfile.PetList[i].status) {
			case 0: // child
				model = ShephardConfig.SheepCfg[model]["child"];
				break;
			case 2: // old
				model = "ZZ00999";
				break;
			case 4: // ghost
				model = "ZZ00994";
				break;
			}
			
			// Each spawn reads spawnPoint, so pets take list offsets in pet-list order.
			Sheep NewSheep = SpawnSheep("Sheep/" + model, spawnPoint);
			SaveData.instance.AddSheep(NewSheep, PlayerProfile.PetList[i].id);
			// A status above 99 still spawns the sheep, then passes it to GoToHell.
			if(PlayerProfile.PetList[i].status > 99) {
				NewSheep.GoToHell();
			}
			
			// Yields one frame per pet, so a long list is spread over many frames.
			yield return null;
		}
		
		// The event is counted by its enum value before non-famine events are cleared. Rain, snow,
		// hygene and wolf therefore last only the session they were rolled in, while famine lasts
		// until its deadline.
		if(SaveData.instance.currentEvent != FarmEventEnum.none) {
			SaveData.instance.eventOccurred[(int)SaveData.instance.currentEvent]++;
		}
		
		if(SaveData.instance.currentEvent != FarmEventEnum.famine) {
			SaveData.instance.currentEvent = FarmEventEnum.none;
		}
		
		// Item props are placed after the loop, so they take list offsets after the sheep.
		// Vaccine, sunny doll and saving plan are scene objects switched on rather than
		// instantiated.
		if(SaveData.instance.HasItem(FarmItem.doll)) {
			AddItem("doll");
		}
		
		if(SaveData.instance.HasItem(FarmItem.dog)) {
			AddItem("dog");
		}
		
		if(SaveData.instance.HasItem(FarmItem.cleaner)) {
			AddItem("cleaner");
		}
		
		if(SaveData.instance.HasItem(FarmItem.vaccine)) {
			vaccine.SetActive(true);
		}
		
		if(SaveData.instance.HasItem(FarmItem.sunny)) {
			sunnyDoll.SetActive(true);
		}
		
		if(SaveData.instance.HasItem(FarmItem.saving)) {
			savingplan.SetActive(true);
		}
		
		FarmController.instance.UpdateLocalNotifications();
		// Past tutorial stage 11, a new mission is generated only if none is active, and one of
		// ten tips, tut0 to tut9, is queued. The save at the end keeps every change made in Start
		// and in the loop.
		if(SaveData.instance.tutorialStage > 11 && SaveData.instance.currentMission == ShepherdMissionEnum.none) {
			SaveData.instance.currentMission = ShepherdMission.Generate();
			SaveData.instance.missionProgress = 0;
		}
		
		if(SaveData.instance.tutorialStage > 11) {
			int tip = UnityEngine.Random.Range(0, 10);
			DialogWindow.Add(TextLocalization.Language.dialog("tut" + tip, null));
		}
		
		SaveData.save();
	}
	
	
	/// <summary>
	/// Receives replies to the status and type updates sent from spawning; its body is empty, so a
	/// reply changes nothing here.
	/// </summary>
	void OnSheepUpdate(string error, string message){
		
	}
	
	Sheep SpawnSheep(string sheepname){
		return SpawnSheep(sheepname, Vector2.zero);
	}
	
	/// <summary>
	/// Targets a random point within spawnRadius of the spawner plus the offset. The sheep is first
	/// placed on the spawner, then moved to the nearby spot returned by
	/// TouchBackground.ClosestMovableNonStack, keeping the spawner's z.
	/// </summary>
	Sheep SpawnSheep(string sheepname, Vector2 offset){
		Vector2 spawnPos = UnityEngine.Random.insideUnitCircle * spawnRadius + offset;
		spawnPos += new Vector2(transform.position.x, transform.position.y);
		GameObject sheepObj = (GameObject)GameObject.Instantiate(Resources.Load(sheepname));
		Sheep sheep = sheepObj.GetComponent<Sheep>();
		sheep.transform.position = transform.position;
		Vector3 newPos = TouchBackground.ClosestMovableNonStack(sheep.draggable, new Vector3(spawnPos.x, spawnPos.y, transform.position.z), 0.4f, 5, true);
		sheep.transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		sheeps.Add(sheep);
		return sheep;
	}
	
	/// <summary>
	/// Food and doll use fixed offsets from the spawner. Any other item reads spawnPoint and so
	/// shifts the offsets later sheep receive. A random unit-circle jitter is added in every case.
	/// </summary>
	public static void AddItem(string ItemName) {
		Vector2 spawnPos = UnityEngine.Random.insideUnitCircle;
		spawnPos += new Vector2(instance.transform.position.x, instance.transform.position.y);
		if(ItemName == "food")
			spawnPos += new Vector2(-4, 2);
		else if(ItemName == "doll")
			spawnPos += new Vector2(-2, -2);
		else
			spawnPos += instance.spawnPoint;
		GameObject item = (GameObject)GameObject.Instantiate(Resources.Load("Item/" + ItemName));
		item.transform.position = new Vector3(spawnPos.x, spawnPos.y, instance.transform.position.z);
	}
	
	/// <summary>
	/// Feeds scatter within feedSpawnRad of the camera rather than the spawner, but take the
	/// spawner's z.
	/// </summary>
	public static Feed AddFeed(string feedID){
		Vector2 spawnPos = UnityEngine.Random.insideUnitCircle * instance.feedSpawnRad;
		spawnPos += new Vector2(instance.CamTrans.position.x, instance.CamTrans.position.y);
		GameObject feed = (GameObject)GameObject.Instantiate(Resources.Load("Feed/" + feedID));
		feed.transform.position = new Vector3(spawnPos.x, spawnPos.y, instance.transform.position.z);
		return feed.GetComponent<Feed>();
	}
}
