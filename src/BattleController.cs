/*
 * Runs one battle: it sets up pools and the HUD, spawns mob waves, asteroid patterns and periodic
 * bosses from coroutines, and turns touch drags into gestures and ship movement. StartGame must be
 * called before any coroutine runs, since it picks the protagonist and clears the counters.
 * StartSequence then starts MobSpawn and AsteroidSpawn, which share wave, mobspeed, Bossing and
 * endGame. ProtagonistDie sets endGame, which both spawners check after their next wait. Static
 * members and the nested Report class give other scripts access through the single instance set in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using SimpleJSON;

public class BattleController : MonoBehaviour {
	public static BattleController instance = null;
	
	/// <summary>
	/// Write-only setter that lets other scripts move the difficulty counter that MobSpawn and
	/// AsteroidSpawn read.
	/// </summary>
	public static float Wave{ set{ instance.wave = value; } }
	
	/// <summary>
	/// Raised by OnDrag with false for an upward stroke and true for a downward one;
	/// GestureHorizontal gets false for right and true for left.
	/// </summary>
	public GenericCallback<bool> GestureVertical;
	public GenericCallback<bool> GestureHorizontal;
	
	public Dragoon[] chars = new Dragoon[3];
	public Dragoon protagonist;
	
	public AnimationCurve MobCurve;
	
	public UISprite hud;
	
	public UILabel scoreLabel;
	public UILabel coinLabel;
	public UILabel distanceLabel;
	public UILabel bombLabel;
	public UILabel bombLabelFlash;
	
	public UISprite bombCooldown;
	float bombCDTimer;
	
	public UISprite cannonSprite;
	
	public BattleReport report; //need to be set inactive by default as it will load after battle
	
	public Transform[] covers = new Transform[2]; //cover for closing and opening eye
	
	/// <summary>
	/// Six effects that StartSequence re-parents to the protagonist.
	/// </summary>
	public GameObject[] DropFX = new GameObject[6]; //need to be disabling resuming
	
	public GameObject pauseMenu;
	
	[HideInInspector]
	public List<Mob> ActiveMob = new List<Mob>();
	[HideInInspector]
	public List<BulletShield> ActiveShield = new List<BulletShield>();
	
	Vector2 tapPos;
	float cooldownTimer;
	float wave = 0f;
	float mobspeed = 7f;
	
	/// <summary>
	/// Score, coin and bomb counts go through GameSecurity.safeInt and convert to and from int, so
	/// Report can hand them out as plain ints.
	/// </summary>
	GameSecurity.safeInt score;
	GameSecurity.safeInt coin;
	GameSecurity.safeInt bomb;
	float distance;
	
	/// <summary>
	/// Each object maps a mob name to its kill count; MobKillReport fills them.
	/// </summary>
	JSONClass[] mobKilled = new JSONClass[2]; // 0 = normal mob, 1 = boss
	/// <summary>
	/// Six lanes, 3 units apart. RandomizeRock shuffles this array in place, so the order carries
	/// over between patterns.
	/// </summary>
	float[] rockPosition = new float[6]{	-7.5f,
											-4.5f,
											-1.5f,
											+1.5f,
											+4.5f,
											+7.5f};
	bool endGame;
	float coinDoubleChance;
	
	[HideInInspector]
	public bool Bossing;
	public int currentElement;
	
	public UISprite warningSprite;
	public SpriteRenderer warningRed;
	public UISprite[] warningTiles = new UISprite[0];
	/// <summary>
	/// Static, so the pools are registered only once even if the scene loads again.
	/// </summary>
	static bool spawned;
	Vector3[] warnTileStart;
	Vector3[] warnTileEnd;
	
	public GenericTrigger Dismiss;
	public void DismissAll(){
		if(Dismiss != null)
			Dismiss();
	}
	
	public float MobSpeed{ get{ return mobspeed; } }

	
#region init
	void Awake () {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// The pool sizes cap how many of each object can be live at once.
		if(spawned == false){
			spawned = true;
			
			ObjectPool.instance.RegisterObj<Bullet>("fire1","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("fire2","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("fire3","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("water1","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("water2","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("water3","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("wind1","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("wind2","Bullet/",60);
			ObjectPool.instance.RegisterObj<Bullet>("wind3","Bullet/",60);
			
			ObjectPool.instance.RegisterObj<Bullet>("petBullet","Bullet/",40);
			ObjectPool.instance.RegisterObj<Bullet>("petBulletM","Bullet/",30);
			ObjectPool.instance.RegisterObj<Bullet>("petBulletL","Bullet/",18);
			ObjectPool.instance.RegisterObj<Bullet>("petBulletP","Bullet/",18);
			ObjectPool.instance.RegisterObj<Bullet>("petBulletB","Bullet/",18);
			ObjectPool.instance.RegisterObj<GFX>("chargeAtk", "GFX/", 2);
			ObjectPool.instance.RegisterObj<GFX>("petLightning", "GFX/", 2);
			ObjectPool.instance.RegisterObj<Boss>("fairy", "Boss/", 1);
			ObjectPool.instance.RegisterObj<Boss>("whelp", "Boss/", 1);
			ObjectPool.instance.RegisterObj<Boss>("serpent", "Boss/", 1);
			ObjectPool.instance.RegisterObj<Boss>("golem", "Boss/", 1);
			ObjectPool.instance.RegisterObj<BossPart>("golemLeft", "Boss/", 1);
			ObjectPool.instance.RegisterObj<BossPart>("golemRight", "Boss/", 1);
			ObjectPool.instance.RegisterObj<Boss>("dragon", "Boss/", 1);
			ObjectPool.instance.RegisterObj<Mob>("imp","Mob/",10); 
			ObjectPool.instance.RegisterObj<Mob>("gargoyle","Mob/",10);
			ObjectPool.instance.RegisterObj<Mob>("harpy","Mob/",10);
			ObjectPool.instance.RegisterObj<Mob>("devil","Mob/",10);
			ObjectPool.instance.RegisterObj<Mob>("chimera","Mob/",10);
			ObjectPool.instance.RegisterObj<Mob>("drake","Mob/",10);
			
			ObjectPool.instance.RegisterObj<AsteroidControl>("asteroid","Bullet/",12);
			
			ObjectPool.instance.RegisterObj<GFX>("explode","GFX/",10);
			ObjectPool.instance.RegisterObj<GFX>("explode2","GFX/",2);
			ObjectPool.instance.RegisterObj<GFX>("rockBreak","GFX/",5);
			ObjectPool.instance.RegisterObj<GFX>("collect","GFX/",15);
			ObjectPool.instance.RegisterObj<GFX>("runeL","GFX/",3);
			ObjectPool.instance.RegisterObj<GFX>("lightning","GFX/",3);
			
			ObjectPool.instance.RegisterObj<Drop>("coin1","Drop/",30);
			ObjectPool.instance.RegisterObj<Drop>("coin2","Drop/",20);
			ObjectPool.instance.RegisterObj<Drop>("coin3","Drop/",10);
			ObjectPool.instance.RegisterObj<Drop>("coin4","Drop/",10);
			ObjectPool.instance.RegisterObj<Mob>("runeA","Bullet/",2);
			ObjectPool.instance.RegisterObj<Mob>("runeB","Bullet/",2);
			
			ObjectPool.instance.RegisterObj<BossBullet>("mob","Bullet/",30);
			ObjectPool.instance.RegisterObj<BossBullet>("mobtrack","Bullet/",20);
			ObjectPool.instance.RegisterObj<BossBullet>("serpentSplit","Bullet/",2);
			ObjectPool.instance.RegisterObj<BossBullet>("serpentSplit2","Bullet/",2);
			ObjectPool.instance.RegisterObj<BossBullet>("beam","Bullet/",9);
			ObjectPool.instance.RegisterObj<BossBullet>("asteroidBullet","Bullet/",1);
			ObjectPool.instance.RegisterObj<Drop>("serpentDrop","Bullet/",4);
			ObjectPool.instance.RegisterObj<Drop>("serpentDrop2","Bullet/",2);
			
			for (int i = 1; i <= 6; i++){
				ObjectPool.instance.RegisterObj<Drop>("powerUp" + i, "Drop/", 2);
			}
		}
		
		// Each tile's end point lies along the line from the warning sprite through the tile, 30
		// times farther out. A tile 1 unit right of the sprite ends 31 units right of its start.
		warnTileStart = new Vector3[warningTiles.Length];
		warnTileEnd = new Vector3[warningTiles.Length];
		for (int i = 0; i < warningTiles.Length; i++){
			warnTileStart[i] = warningTiles[i].cachedTransform.position;
			warnTileEnd[i] = warnTileStart[i] + (warnTileStart[i] - warningSprite.cachedTransform.position) * 30f;
		}
	}
	
	public void StartGame(){
		StartCoroutine(ToggleCover(true));
		
		JSONNode background = DragoonConfig.instance.BackgroundCfg[0][currentElement];
		ScrollBackground.instance.MoveScroll(background["fog"][0].AsFloat, new Color(background["fog"][1].AsFloat, 
																					 background["fog"][2].AsFloat, 
																					 background["fog"][3].AsFloat));
		ScrollBackground.instance.SetSpeed(5f);
		
		protagonist = chars[DragoonSave.instance.selectedChar];
		// Starts from the stored item count for that key, and stays 0 when the profile has no
		// entry.
		bomb = 0;
		if(ZallaDexLogin.PlayerProfile.ItemList["CONSUM009C"] != null)
			bomb = ZallaDexLogin.PlayerProfile.ItemList["CONSUM009C"].AsInt;
		coin = 0;
		score = 0;
		wave = 0;
		mobspeed = 7f;
		UpdateCoin();
		UpdateScore();
		// Reads protagonist.cannon, so it must come after the protagonist is chosen above.
		UpdateCannon();
		// UpdateBomb also starts the 3-second cooldown, so bombs cannot be used in the first 3
		// seconds of a battle.
		UpdateBomb();
		UpdateDistance(0f);
		
		mobKilled[0] = new JSONClass();
		mobKilled[1] = new JSONClass();
		
		endGame = false;
		StartCoroutine(StartSequence());
	}
	
	public void HideCover(){
		StartCoroutine(ToggleCover(false));
	}
	
	/// <summary>
	/// Takes 0.4 s (rate 2.5). Each cover moves between x = ±657 and x = ±537; show moves them
	/// inward, hide moves them back and then deactivates them.
	/// </summary>
	IEnumerator ToggleCover(bool show){
		covers[0].gameObject.SetActive(true);
		covers[1].gameObject.SetActive(true);
		float timer = 0;
		while(timer < 1f){
			timer += Time.deltaTime * 2.5f;
			covers[0].localPosition = Vector3.right * Mathf.Lerp(-(640f + 17f), -(640f - 103f), show ? timer : 1f - timer);
			covers[1].localPosition = Vector3.right * Mathf.Lerp(+(640f + 17f), +(640f - 103f), show ? timer : 1f - timer);
			yield return null;
		}
		if(show == false){
			covers[0].gameObject.SetActive(false);
			covers[1].gameObject.SetActive(false);
		}
	}
	
	IEnumerator StartSequence(){
		float timer = 0;
		while(timer < 1f){
			timer += Time.deltaTime * 1;
			// Fades the HUD in over 1 second before the 2.2-second pause.
			hud.alpha = Mathf.Lerp(0, 1f, timer);
			yield return null;
		}
		
		yield return new WaitForSeconds(2.2f);
		
		//DropFX intro
		for (int i = 0; i < 6; i++)
		{
			DropFX[i].transform.parent = protagonist.transform;
			DropFX[i].transform.localPosition = Vector3.zero;
		}
		
		protagonist.GoToBattle();
		
		// The chances are reset on every start. The second item overrides the first and makes
		// every coin pickup double.
		coinDoubleChance = 0f;
		if(UseItemTab.instance.items.Contains("CONSUM002C")) //if have this item
			coinDoubleChance = 0.3f;
		if(UseItemTab.instance.items.Contains("CONSUM002A")) //if have this item
			coinDoubleChance = 1f;
		
		// Static on Mob, so it is reset here each battle: 0.04, then 0.05 with the first item, 0.1
		// with both.
		Mob.powerUpDropRate = 0.04f;
		if(UseItemTab.instance.items.Contains("CONSUM003C")) //if have this item
			Mob.powerUpDropRate *= 1.25f;
		if(UseItemTab.instance.items.Contains("CONSUM003A")) //if have this item
			Mob.powerUpDropRate *= 2f;
			
		// Sends touches that no widget handles to this object, which is how OnPress and OnDrag
		// receive them.
		UICamera.fallThrough = gameObject;
		StartCoroutine(MobSpawn());
		StartCoroutine(AsteroidSpawn());
		
		ScrollBackground.instance.distanceCallBack += UpdateDistance;
	}
	
	/// <summary>
	/// Two independent doublings, so one pickup can be worth up to four times its amount, for
	/// example 5 becomes 20.
	/// </summary>
	public static void EarnCoin(int amt){
		if(instance.coinDoubleChance > 0f && Random.value <= instance.coinDoubleChance)
			amt *= 2;
		if(Dragoon.dblCoinChance > 0f && Random.value < Dragoon.dblCoinChance)
			amt *= 2;
		instance.coin += amt;
		instance.UpdateCoin();
	}
	
	public static void EarnScore(int amt){
		instance.score += amt;
		instance.UpdateScore();
	}

	public void ChangeCannon(){
		protagonist.ChangeBullet(false);
	}
	
	public void UseBomb(){
		// Needs at least one bomb and the 3-second cooldown from the last UpdateBomb to have run
		// out.
		if(bomb > 0 && bombCDTimer <= 0f){
			protagonist.UseBomb();
			bomb--;
			UpdateBomb();
		}
	}

#endregion
	
#region UI
	void UpdateBomb(){
		bombLabel.text = bomb.ToString("N0");
		bombLabelFlash.text = bomb.ToString("N0");
		StartCoroutine(FlashLabel(bombLabelFlash));
		
		StartCoroutine(cooldownBomb());
	}
	
	/// <summary>
	/// Takes about 0.26 s: the label grows from 1 to 4 times its size while fading out.
	/// </summary>
	IEnumerator FlashLabel(UILabel label){
		float timer = 0;
		while(timer < 1f){
			timer += Time.deltaTime * 3.8f;
			label.cachedTransform.localScale = Vector3.one * Mathf.Lerp(1f, 4, timer);
			label.alpha = Mathf.Lerp(1, 0, timer);
			yield return null;
		}
	}
	
	/// <summary>
	/// Counts bombCDTimer down from 3 to 0 over 3 seconds, in step with the cooldown sprite's fill.
	/// </summary>
	IEnumerator cooldownBomb(){
		float timer = 0;
		while(timer < 1f){
			timer += Time.deltaTime * (1f/3f);
			bombCDTimer = Mathf.Lerp(3f, 0f, timer);
			bombCooldown.fillAmount = Mathf.Lerp(1f, 0, timer);
			yield return null;
		}
	}
	
	void UpdateDistance(float _distance){
		// The scaled value is stored for Report.distance, which truncates it to an int.
		distance = _distance * 10;
		distanceLabel.text = (_distance * 10).ToString("N0") + " M";
	}
	
	void UpdateCoin(){
		coinLabel.text = coin.ToString("N0");
	}
	
	void UpdateScore(){
		scoreLabel.text = score.ToString("N0");
	}
	
	public void UpdateCannon()
	{
		// Any other cannon value leaves the sprite unchanged.
		switch (protagonist.cannon)
		{
		   	case CannonEnum.fire:
		   		cannonSprite.spriteName = "as004";
		   		break;
		   	case CannonEnum.water:
		   		cannonSprite.spriteName = "as006";
		   		break;
		   	case CannonEnum.wind:
		   		cannonSprite.spriteName = "as005";
		   		break;
		}
	}
#endregion
	
#region main game
	public void MobKillReport(string mobName, bool isBoss = false){
		// A name not yet in the object reads as 0, so its first report stores 1.
		mobKilled[isBoss ? 1 : 0][mobName].AsInt = mobKilled[isBoss ? 1 : 0][mobName].AsInt + 1;
	}
	
	IEnumerator AsteroidSpawn(){
		while(true){
			// The gap between asteroid events gets shorter as mobs speed up: 11–22 s at the
			// starting speed of 7, and 3–6 s at the cap of 15.
			float min = 18f - mobspeed;
			yield return new WaitForSeconds(Random.Range(min, min * 2f));
			//if protagonist died, stop this coroutine
			if(endGame)
				yield break;
			if(Bossing == false){
				// Always skips while wave is below 8. At wave 16, about half of the events are
				// skipped.
				if(Random.Range(0f, wave) < 8f)
					continue;
				int pattern = RandomRock(wave);
				// count ranges from 1 to 5.
				int count = RandomRock(wave) + 1;
				
				switch (pattern){
					case 0:
						ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f,7f), mobspeed * 2f, 2f, true, mobspeed * 0.2f);
						break;
					case 1:
						RandomizeRock();
						// Lowering 5 to 4 leaves at least two of the six lanes open in a wall.
						if(count == 5)
							count--;
						for (int i = 0; i < count; i++)
							ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(rockPosition[i], mobspeed * 2f, 2f, false, 5f);
						break;
					case 2:
						ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f,7f), mobspeed * 2f, Random.Range(1f,3f ), true, mobspeed * 0.2f);
						RandomizeRock();
						if(count == 5)
							count--;
						for (int i = 0; i < count; i++)
							ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(rockPosition[i], mobspeed * 2f, 2f, false, 5f);
						break;
					case 3:
						// Adds another 1 to 5 rocks, so a stream has 2 to 10 rocks, each
						// 4/mobspeed seconds apart.
						count += RandomRock(wave) + 1;
						for (int i = 0; i < count; i++){
							ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f,7f), mobspeed * 2f, 2f, false, 5f);
                			yield return new WaitForSeconds(4f/mobspeed);
						}
						break;
					case 4:
						// Allows 1 or 2 tracking rocks in the stream. Each step has a 1-in-count
						// chance of adding one next to the normal rock.
						int tracking = Random.Range(1,3);
						count += RandomRock(wave) + 1;
						for (int i = 0; i < count; i++){
							if(tracking > 0){
								if(Random.Range(0f, count) < 1f){
									tracking--;
									ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f,7f), mobspeed * 2f, Random.Range(1f,3f ), true, mobspeed * 0.2f);
								}
							}
							ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f,7f), mobspeed * 2f, 2f, false, 5f);
                			yield return new WaitForSeconds(4f/mobspeed);
						}
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Swaps each slot with a random slot, including itself.
	/// </summary>
	void RandomizeRock()
	{
		float temp = 0;
        for (int i = 0; i < rockPosition.Length; i++)
        {
            temp = rockPosition[i];
			int randomIndex = Random.Range(0, rockPosition.Length);
			rockPosition[i] = rockPosition[randomIndex];
			rockPosition[randomIndex] = temp;
        }
	}
	
	/// <summary>
	/// Each pass spawns a row of five mobs, then raises the difficulty. Once wave passes nextBoss,
	/// it runs the warning, spawns a boss and waits for Bossing to clear.
	/// </summary>
	IEnumerator MobSpawn(){
		float interval = 2.3f;
		float scrollSpeed = 5f;
		float nextBoss = 10f;
		int nextArea = 4;
		int boss = 0;
		// One element per column of the row; RandomizeMobElement fills it each pass.
		int[] mobElement = new int[5]{1,1,1,1,1};
		int bossElement = Random.Range(1,5);
		if(DragoonSave.instance.level < 2){
			TextEffect.Notice(TextLocalization.Language.text("tips1"));
			TextEffect.Notice(TextLocalization.Language.text("tips2"));
			TextEffect.Notice(TextLocalization.Language.text("tips3"));
			yield return new WaitForSeconds(4.5f);
		}
		
		while(true){
			// At the starting speed 7, wave grows by about 0.77 per pass, or about 0.26 while a
			// charge attack is on.
			wave += (Dragoon.ChargeAtkOn ? 1.8f : 5.4f) / mobspeed;
			
			RandomizeMobElement(ref mobElement, bossElement);
			// Columns sit at x = -7, -3.5, 0, 3.5 and 7. The ±3.5 columns start higher (y 23) than
			// the others (y 19).
			for (int i = -2; i < 3; i++){
				int mobType = RandomMob(wave);
				ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(
					DragoonConfig.instance.MobCfg["mob"][mobType][mobElement[i+2]],
					Vector3.up * ((i * i) == 1 ? 23f : 19f) + Vector3.right * 3.5f * i,
					mobspeed * 1.6f,
					Random.Range(0.16f, 0.24f + mobType * 0.05f) * Mathf.Max(1f, wave - 3f)
					);
			}
			yield return new WaitForSeconds(interval * (Dragoon.ChargeAtkOn ? 0.33f : 1f));

            //if protagonist died, stop this coroutine
			if(endGame)
				yield break;
			// The interval drops from 2.3 to the 1-second floor after 52 passes. The speed rises
			// from 7 to the cap of 15 after 100 passes.
			interval -= 0.025f;
			if(interval < 1f)
				interval = 1f;
			mobspeed += (0.08f);
			if(mobspeed > 15f)
				mobspeed = 15f;
			// Keeps scrolling in proportion to mob speed: 5 at speed 7, about 10.7 at speed 15.
			scrollSpeed = mobspeed/7f * 5f;
			ScrollBackground.instance.SetSpeed(scrollSpeed); //scroll background constantly
			
			if (wave >= nextBoss)
			{
				// A boss comes every 10 units of wave.
				nextBoss += 10f;
				Bossing = true;
				
				//wait until charge finished
				while(Dragoon.ChargeAtkOn)
					yield return null;
				
				StartCoroutine(flashRed());
				NguiUtil.Blink(warningSprite,2f, 4);
				
				//flash warning tiles
				for (int i = 0; i < warningTiles.Length; i++){
					NguiUtil.FadeIn(warningTiles[i],1);
					warningTiles[i].cachedTransform.position = warnTileStart[i];
					yield return new WaitForSeconds(0.05f);
				}
			
				{float timer = 0;
				// Slows the scroll to 40% over 2 seconds while the warning shows.
				while(timer < 1f){
					ScrollBackground.instance.SetSpeed(scrollSpeed * Mathf.Lerp(1,0.4f,timer));
					yield return null;
					timer += Time.deltaTime * 0.5f;
				}}
				
				for (int i = 0; i < warningTiles.Length; i++){
					NguiUtil.FadeOut(warningTiles[i],0.65f);
				}
				NguiUtil.FadeOut(warningSprite,1);
				
				{float timer = 0;
				while(timer < 1f){
					for (int i = 0; i < warningTiles.Length; i++){
						warningTiles[i].cachedTransform.position = Vector3.Lerp(warnTileStart[i] ,warnTileEnd[i],timer);
					}
					yield return null;
					timer += Time.deltaTime * 1;
				}}
				
				Boss currentBoss;
				// The first boss is always the fairy. The last Setup value scales with wave
				// squared, so a fairy at wave 10 gets 40.
				if(boss == 0){
					currentBoss = ObjectPool.instance.GetObj<Boss>("fairy");
					currentBoss.Setup (bossElement.ToString(), Vector3.up * 23, mobspeed * 1.6f, wave * wave * 0.4f);
				}
				else if(boss == 1){
					currentBoss = ObjectPool.instance.GetObj<Boss>("whelp");
					currentBoss.Setup (bossElement.ToString(), Vector3.up * 23, mobspeed * 1.6f, wave * wave * 0.5f);
				}
				else if(boss == 2){
					currentBoss = ObjectPool.instance.GetObj<Boss>("serpent");
					currentBoss.Setup (bossElement.ToString(), Vector3.up * 23, mobspeed * 1.6f, wave * wave * 0.6f);
				}
				else if(boss == 3){
					currentBoss = ObjectPool.instance.GetObj<Boss>("golem");
					currentBoss.Setup (bossElement.ToString(), Vector3.up * 23, mobspeed * 1.6f, wave * wave * 0.85f);
				}
				else{
					currentBoss = ObjectPool.instance.GetObj<Boss>("dragon");
					currentBoss.Setup (bossElement.ToString(), Vector3.up * 23, mobspeed * 1.6f, wave * wave * 0.75f);
				}
				
				//determine next boss
				if(wave <= 15 )
					boss = 1;
				else if(wave <= 25 )
					boss = Random.Range(0, 2);
				else if(wave <= 35 )
					boss = 2;
				else if(wave <= 55 )
					boss = Random.Range(0, 3);
				else if(wave <= 85 )
					boss = Random.Range(0, 4);
				else if(wave <= 95 )
					boss = 3;
				else if(wave <= 105 )
					boss = Random.Range(1, 4);
				else if(wave <= 115 )
					boss = 4;
				else
					boss = Random.Range(0, 5);
				//determine next element
				if(nextArea == 2){ //for tutorial boss
					bossElement = currentElement + 1;
				}
				else
					bossElement = Random.Range(1,5);
				
				//wait until boss end
				while(Bossing){
					if(endGame){
						//apply boss dismissal to itself
						yield return new WaitForSeconds(1f);
						currentBoss.Dismiss();
						yield break;
					}
					yield return null;
				}
				// Set again so asteroids stay off while the scroll speeds back up and the
				// background may change.
				Bossing = true;
				
				{float timer = 0;
				while(timer < 1f){
					ScrollBackground.instance.SetSpeed(scrollSpeed * Mathf.Lerp(0.4f,1,timer));
					yield return null;
					timer += Time.deltaTime * 0.5f;
				}}
				
				// Counts down bosses, so every fourth boss is followed by a new background and a
				// 10-second break instead of 2 seconds.
				nextArea--;
				if(nextArea == 0){ //set new background
					currentElement = Random.Range(0,4);
					JSONNode background = DragoonConfig.instance.BackgroundCfg[1][currentElement];
					string[] prefab = new string[background["prefab"].Count];
					for (int i = 0; i < prefab.Length; i++){
						prefab[i] = background["prefab"][i];
					}
					ScrollBackground.instance.ReadyBackground(background["gfx"], prefab);
					// Waits for the background to load before switching to it.
					while(ScrollBackground.instance.BackgroundIsReady() == false)
						yield return null;
					
					ChangeBackground(currentElement);
					
					nextArea = 4;
					
					yield return new WaitForSeconds(10f);
				}
				else
					yield return new WaitForSeconds(2f);
				
				Bossing = false;
			}
		}
	}
	
	/// <summary>
	/// Three red pulses, each fading in and out at rate 1.3, about 0.77 s per half, with one alarm
	/// sound per pulse.
	/// </summary>
	IEnumerator flashRed(){
		float timer = 0;
		
		for (int i = 0; i < 3; i++){
			MasterAudio.PlaySoundAndForget("Alarm");
			while(timer < 1f){
				timer += Time.deltaTime * 1.3f;
				warningRed.color = new Color(1,0,0, timer);
				yield return null;
			}
			while(timer > 0f){
				timer -= Time.deltaTime * 1.3f;
				warningRed.color = new Color(1,0,0, timer);
				yield return null;
			}
		}
	}
	
	public void ProtagonistDie(){
		StartCoroutine(hideUI());
		// The spawner coroutines see this only after their current wait, so at most one more spawn
		// can follow.
		endGame = true;
		// Unsubscribes the handler that StartSequence added.
		ScrollBackground.instance.distanceCallBack -= UpdateDistance;
		TouchBackground.GetFallThrough();

		DragoonTown.instance.hatchlings[0].Exit();
		DragoonTown.instance.hatchlings[1].Exit();

		report.gameObject.SetActive(true);
	}
	
	IEnumerator hideUI(){
		float timer = 0;
		while(timer < 1f){
			timer += Time.deltaTime * 1f;
			hud.alpha = Mathf.Lerp(1, 0f, timer);
			yield return null;
		}
	}
#endregion

#region Util
	/// <summary>
	/// 1% of rows use element 1 everywhere, and about 10% use random elements 1–4. Otherwise each
	/// column has an even chance of mainElement or 1. A mainElement of 1 is first replaced with
	/// 2–4, so such rows still mix.
	/// </summary>
	void RandomizeMobElement(ref int[] elements, int mainElement){
		if(Random.value < 0.01f){
			for (int i = 0; i < elements.Length; i++){
				elements[i] = 1;
			}
			return;
		}
		if(Random.value < 0.1f){
			for (int i = 0; i < elements.Length; i++){
				elements[i] = Random.Range(1,5);
			}
			return;
		}
		
		if(mainElement == 1)
			mainElement = Random.Range(2, 5);
		
		for (int i = 0; i < elements.Length; i++)
			elements[i] = Random.value > 0.5f ? mainElement : 1 ;
	}
	
	/// <summary>
	/// Returns a pattern from 0 to 4, with higher values only at higher wave. At wave 10, rng stays
	/// below 13, so it returns 0 about 77% of the time and 1 otherwise. Past rng 90 it picks 2 or
	/// 4.
	/// </summary>
	int RandomRock(float wave){
		float rng = Random.value * wave * 1.3f;
		if(rng < 10){
			return 0;
		}
		else if(rng < 30){
			return 1;
		}
		else if(rng < 50){
			return 2;
		}
		else if(rng < 70){
			return 3;
		}
		else if(rng < 90){
			return 4;
		}
		return Random.value > 0.5f ? 2 : 4;
	}

	/// <summary>
	/// Each read makes a new random draw, so two reads can differ.
	/// </summary>
	public int MobWave
	{
		get { return RandomMob(wave); }
	}

	int RandomMob(float wave){
		// MobCurve shapes the random draw before it is scaled by wave. At wave 20, a curve value
		// of 0.6 gives 12, which is type 1. The six results index the mob config.
		float rng = MobCurve.Evaluate(Random.value) * wave;
		if(rng < 10){
			return 0;
		}
		else if(rng < 30){
			return 1;
		}
		else if(rng < 50){
			return 2;
		}
		else if(rng < 70){
			return 3;
		}
		else if(rng < 90){
			return 4;
		}
		return 5;
	}
	
	void ChangeBackground(int Element){
		// Uses config set 1; StartGame uses set 0 for the opening background.
		JSONNode background = DragoonConfig.instance.BackgroundCfg[1][Element];
		ScrollBackground.instance.SetBackground(background["fog"][0].AsFloat, new Color(background["fog"][1].AsFloat, 
																					 background["fog"][2].AsFloat, 
																					 background["fog"][3].AsFloat));
	}
	
#endregion
	
#region Controls
	void OnPress (bool pressed){
    	if (pressed) tapPos = UICamera.lastTouchPosition;
	}
	
	/// <summary>
	/// A zero tapPos means no gesture is armed. It is set on press and cleared once a gesture
	/// fires, so one drag triggers at most one gesture.
	/// </summary>
	void OnDrag(Vector2 delta){
		if(tapPos != Vector2.zero){
			
			Vector2 stroke = UICamera.lastTouchPosition - tapPos;
			//if gesture vertical
			if(stroke.x * stroke.x < stroke.y * stroke.y){
				//if attack
				if(stroke.y > 0.1f * Screen.height){
					// One 1-second cooldown is shared by all four gestures.
					if(Time.time - cooldownTimer > 1){
						cooldownTimer = Time.time;
						tapPos = Vector2.zero;
						if(GestureVertical != null)
							GestureVertical(false);
					}
				}
				//if cooldown
				else if(stroke.y < -0.1f * Screen.height){
					if(Time.time - cooldownTimer > 1){
						cooldownTimer = Time.time;
						tapPos = Vector2.zero;
						if(GestureVertical != null)
							GestureVertical(true);
					}
				}
			}
			//if gesture horizontal
			else{
				//if cannon right
				if(stroke.x > 0.1f * Screen.width){
					if(Time.time - cooldownTimer > 1){
						cooldownTimer = Time.time;
						if(GestureHorizontal != null)
							GestureHorizontal(false);
						tapPos = Vector2.zero;
					}
				}
				//cannon left
				else if(stroke.x < -0.1f * Screen.width){
					if(Time.time - cooldownTimer > 1){
						cooldownTimer = Time.time;
						if(GestureHorizontal != null)
							GestureHorizontal(true);
						tapPos = Vector2.zero;
					}
				}
			}
		}
		//move ship
		protagonist.Move(delta);
	}
	
	public void TogglePause(){
		// If time is running, this pauses it and opens the menu; otherwise it resumes at normal
		// speed.
		bool pause = Time.timeScale != 0;
		Time.timeScale = pause ? 0f : 1f;
		if(pause){
			OpenPanelButton.Open(pauseMenu);
		}
	}
	
	public void QuitBattle(){
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmQuit"), OnConfirmQuit);
	}
	
	void OnConfirmQuit(bool confirm){
		if(confirm){
			OpenPanelButton.Open(null);
			// Time is restored before Die, so the death sequence is not frozen if quitting from
			// the pause menu.
			Time.timeScale = 1;
			protagonist.Die();
		}
	}
	
#endregion
	
	/// <summary>
	/// Read-only access to the last battle's totals, used after the battle.
	/// </summary>
	public static class Report{
		public static int score{
			get{ return instance.score; }
		}
		public static int coin{
			get{ return instance.coin; }
		}
		public static int distance{
			get{ return (int)instance.distance; }
		}
		
		public static int bomb{
			get{ return instance.bomb; }
		}
		
		public static JSONClass[] mobKilled{
			get{ return instance.mobKilled; }
		}
	}
}
