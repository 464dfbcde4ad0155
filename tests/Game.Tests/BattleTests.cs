/*
 * Drives whole battles through the shooter's real scene and the local server, with taps, swipes
 * and stepped frames, then checks the ship, pooled objects, labels and saved stats.
 * EnterBattleRoom must run first: it fills the battle, report and scroll fields that the tests
 * read. Fly then starts a run with a fixed Random seed and sets ship. Spawn, Active and RunUntil
 * work on the shared ObjectPool, so a test sees only the pooled objects that are active at that
 * moment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using SimpleJSON;
using Xunit;
using ZallaDexLogin;

public class BattleTests : TestHost {
	BattleController battle;
	BattleReport report;
	ScrollBackground scroll;
	Dragoon ship;

	/// <summary>Signs a new guest in to the town and opens the battle room.</summary>
	void EnterBattleRoom () {
		StartShooterInTown();
		// These are cached after sign-in, so every test must call EnterBattleRoom before it reads
		// battle, report or scroll.
		battle = BattleController.instance;
		report = battle.report;
		scroll = ScrollBackground.instance;
		Tap("Battle");
	}

	/// <summary>From the battle room: start and run until the ship fights (its intro is done), with a repeatable Random.</summary>
	void Fly () {
		// The fixed seed makes the run's random rolls, such as critical hits and drops, repeat
		// from one test run to the next.
		UnityEngine.Random.InitState(7);
		Tap("Start");
		// 6.5 s covers the ship's entry, so after this the ship is set and taking input.
		EngineHost.RunSeconds(6.5f);
		ship = battle.protagonist;
		Assert.True(ship.gameObject.activeSelf);
	}

	[Fact]
	public void FlightDragsFiresKillsCollectsAndQuits () {
		EnterBattleRoom();
		Fly();
		// A 32 px swipe must move the ship from x 0 to 1.6, which is 0.05 world units per pixel.
		UICamera.Swipe(null, new Vector2(32f, 0f));
		Assert.Equal(1.6f, ship.transform.position.x, 3);
		EngineHost.RunSeconds(1f);
		Assert.NotEmpty(Active("fire1"));
		// Each shot leaves from the ship's new x.
		Assert.All(Active("fire1"), b => Assert.Equal(1.6f, b.transform.position.x, 3));

		int coin = BattleController.Report.coin;
		// Drops set at the ship's own position are picked up on the next Step. The two coin2 drops
		// add 10 to the coin label, and the power-up turns on effect slot 3.
		ObjectPool.instance.GetObj<Drop>("coin2").Setup(ship.transform.position, 0f);
		ObjectPool.instance.GetObj<Drop>("powerUp4").Setup(ship.transform.position, 0f);
		EngineHost.Step();
		Assert.Equal((coin + 10).ToString("N0"), battle.coinLabel.text);
		Assert.True(battle.DropFX[3].activeSelf);

		// A fire shot does 0.1 (0.2 when critical): x1.3 on a wind mob, x0.7 on a water mob.
		int score = BattleController.Report.score, imps = BattleController.Report.mobKilled[0]["imp"].AsInt;
		// Both mobs stand still in the ship's line of fire, each with 0.3 hp. The wind mob is
		// nearer, at y -4, so it is hit first.
		Mob wind = Spawn("imp", "4", 1.6f, -4f, 0.3f), water = Spawn("imp", "3", 1.6f, -2f, 0.3f);
		RunUntil(() => wind.hitpoint < 0.3f);
		// The first hit is 0.1 × 1.3 = 0.13, or 0.26 when critical. Rounding to 3 places absorbs
		// float error.
		Assert.Contains(System.Math.Round(0.3f - wind.hitpoint, 3), new[] { 0.13, 0.26 });
		RunUntil(() => water.hitpoint < 0.3f);
		// The same shot does 0.1 × 0.7 = 0.07 on the water mob, or 0.14 when critical.
		Assert.Contains(System.Math.Round(0.3f - water.hitpoint, 3), new[] { 0.07, 0.14 });
		RunUntil(() => !water.gameObject.activeSelf);
		// Together the two kills add 120 to the score and 2 to the imp tally in mobKilled[0].
		Assert.Equal((score + 120).ToString("N0"), battle.scoreLabel.text);
		Assert.Equal(imps + 2, BattleController.Report.mobKilled[0]["imp"].AsInt);

		AsteroidControl warn = ObjectPool.instance.GetObj<AsteroidControl>("asteroid");
		// Setting up the asteroid plays the "Warn" sound at once. The rock itself shows up later
		// and falls from above y 16.
		warn.Setup(-5f, 14f, 2f, false);
		Assert.Equal("Warn", MasterAudio.LastSoundPlayed);
		EngineHost.RunSeconds(2.1f);
		Assert.True(warn.asteroid.gameObject.activeSelf);
		Assert.True(warn.asteroid.transform.position.y < 16f);

		Tap("Cannon");
		Assert.Equal("as006", battle.cannonSprite.spriteName);
		EngineHost.RunSeconds(0.5f);
		Assert.NotEmpty(Active("water1"));

		Tap("Pause");
		Vector3 rock = warn.asteroid.transform.position;
		EngineHost.RunSeconds(1f);
		Assert.True(battle.pauseMenu.activeSelf);
		Assert.Equal(rock, warn.asteroid.transform.position);
		Tap("Resume");
		// The rock stood still through a full second of pause, so any movement right after Resume
		// shows that time runs again.
		Assert.NotEqual(rock, warn.asteroid.transform.position);

		Tap("Pause");
		Tap("Quit");
		// Answering "no" keeps the battle going.
		Tap("no");
		Assert.True(ship.gameObject.activeSelf);
		// The quit is tested with a power-up active. The scroll must still stop (speedModifier 0)
		// and the ship's animation speed must be back to 1.
		ship.PowerUp(Drop.DropEnum.powerUp3);
		Tap("Quit");
		Assert.Equal(Text("confirmQuit"), GameObject.Find("ConfirmationWindow").GetComponent<UILabel>().text);
		Tap("yes");
		Assert.False(ship.gameObject.activeSelf);
		Assert.Equal(new[] { 0f, 1f }, new[] { scroll.speedModifier, ship.anim.speed });
		Assert.True(report.gameObject.activeSelf);
	}

	[Fact]
	public void BossesComeInTurnWithTheirAttacksAndPayWhenKilled () {
		EnterBattleRoom();
		Fly();
		// invincibleTime is set through reflection to 1e9, so the ship stays unhurt through the
		// long boss fights below.
		SetField(ship, "invincibleTime", 1e9f);
		// Jumps of wave pick the next boss: fairy, then whelp (wave <= 15), serpent (<= 35), golem (<= 95), dragon (<= 115).
		float[] wave = { 29.5f, 89.5f, 109.5f };
		string[] bosses = { "fairy", "whelp", "serpent", "golem", "dragon" };
		// What each boss brings on entry, and its other attacks (random: one at least).
		string[][] entry = { new[] { "mob(Clone)" }, new[] { "mob(Clone)" }, new[] { "asteroid(Clone)" }, new[] { "golemLeft(Clone)", "golemRight(Clone)" }, new[] { "asteroid(Clone)" } };
		string[][] attacks = { new[] { "mob(Clone)" }, new[] { "mob(Clone)" }, new[] { "mobtrack(Clone)", "serpentSplit(Clone)", "serpentSplit2(Clone)" },
			new[] { "mob(Clone)", "asteroidBullet(Clone)", "flash", "beam(Clone)" }, new[] { "firebreath", "lightning(Clone)", "runeA(Clone)", "runeB(Clone)" } };
		// Wave 9.5 is within the first threshold, so the first boss is the fairy.
		BattleController.Wave = 9.5f;
		for (int i = 0; i < 5; i++) {
			Boss boss = null;
			// This polls for a Boss under the pool for at most 40 s of frames.
			RunUntil(() => (boss = ObjectPool.instance.GetComponentInChildren<Boss>()) != null, 40f);
			Assert.Equal(bosses[i], boss.mobName);
			// The last two bosses get no jump and are reached from the wave already set.
			if (i < 3) BattleController.Wave = wave[i];
			HashSet<string> seen = new HashSet<string>();
			// This samples the names under the pool every 6 frames, 1200 frames in all.
			// Short-lived attacks still get caught between samples.
			for (int f = 0; f < 200; f++) {
				EngineHost.RunFrames(6);
				foreach (Transform t in ObjectPool.instance.GetComponentsInChildren<Transform>()) seen.Add(t.name);
			}
			Assert.Subset(seen, new HashSet<string>(entry[i]));
			// Every entry object must have appeared, but only one of the random attacks is needed.
			Assert.Contains(attacks[i], seen.Contains);
			int score = BattleController.Report.score;
			// A 1e7 basic hit is more than any boss's hitpoints, so it dies at once and pays out.
			boss.Hurt(new Damage(DamageType.basic, 1e7f));
			Assert.False(boss.gameObject.activeSelf);
			Assert.True(BattleController.Report.score >= score + 500);
			Assert.True(ObjectPool.instance.GetComponentsInChildren<Drop>().Length >= 24);
			// Bosses are tallied in mobKilled[1], apart from the mobs in [0], and each name once.
			Assert.Equal(1, BattleController.Report.mobKilled[1][boss.mobName].AsInt);
		}
		// After the fourth boss the area changed: the new area's fog is on.
		JSONNode fog = DragoonConfig.instance.BackgroundCfg[1][battle.currentElement]["fog"];
		// The fog array is read with its alpha first: fog[0] is alpha and fog[1..3] are r, g and
		// b.
		Assert.Equal(new Color(fog[1].AsFloat, fog[2].AsFloat, fog[3].AsFloat, fog[0].AsFloat), scroll.Fog_SR.color);
	}

	[Fact]
	public void PetsAttachAndAttackByTheirModeAndTheBombHitsWhatItCovers () {
		// Pet kinds 13 and 1 attack by "shock" and "fire1".
		EnterBattleRoom();
		DeckPets("P13_1", "P01_1");
		Fly();
		// Deck slot 0 rides on the ship at (-5.3, -3.3), and slot 1 sits mirrored at x 5.3.
		Assert.Equal(ship.transform, Town.hatchlings[0].transform.parent);
		Assert.Equal(new Vector3(-5.3f, -3.3f, 0f), Town.hatchlings[0].transform.localPosition);
		Assert.Equal(new Vector3(5.3f, -3.3f, 0f), Town.hatchlings[1].transform.localPosition);
		// Each mob stands in the column of one pet, so it can only be hit by that pet's attack.
		Mob shocked = Spawn("imp", "1", -5.3f, 0f, 2f), shot = Spawn("imp", "1", 5.3f, 0f, 2f);
		RunUntil(() => !shocked.gameObject.activeSelf);
		Assert.NotEmpty(Active("petLightning"));
		Assert.True(shot.hitpoint < 2f);

		Mob covered = Spawn("imp", "1", 2f, 0f, 100f), above = Spawn("imp", "1", 2f, 12f, 100f);
		// Bombing spends one charge at once, shown as "2".
		Tap("Bomb");
		Assert.Equal("2", battle.bombLabel.text);
		RunUntil(() => !covered.gameObject.activeSelf, 1f);
		EngineHost.RunSeconds(0.5f);
		// The mob at y 12 lies outside what the bomb covers, so it is neither moved nor hurt.
		Assert.Equal(new Vector3(2f, 12f, 0f), above.transform.position);
		Assert.Equal(100f, above.hitpoint);
		// A second tap during the bomb's cooldown spends nothing. After 2.1 s more, the next tap
		// spends a charge again.
		Tap("Bomb");
		Assert.Equal("2", battle.bombLabel.text);
		EngineHost.RunSeconds(2.1f);
		Tap("Bomb");
		Assert.Equal("1", battle.bombLabel.text);
	}

	[Fact]
	public void TheMapScrollsAndCountsDistanceTheCameraShakesTheTintPulsesAndTheWaterFlows () {
		EnterBattleRoom();
		// An area with no graphics (gfx null) comes up as the first one and changes to another such.
		for (int i = 0; i < 2; i++) {
			// With null graphics the area is built from "plain" tiles only. The loop proves that
			// both the first area and a switch to another such area fill the scroll with 4 of
			// them.
			scroll.ReadyBackground(null, "plain");
			RunUntil(scroll.BackgroundIsReady);
			scroll.SetBackground(0.4f, Color.white);
			EngineHost.RunSeconds(12f);
			Assert.Equal(4, scroll.GetComponentsInChildren<Transform>().Count(t => t.name == "plain(Clone)"));
		}
		// The test areas are cleared before the real run, so Fly starts from the battle's own
		// background.
		scroll.Dispose();
		Fly();
		// The child tile placed highest is watched, so it cannot leave through the bottom within
		// one second.
		Transform tile = scroll.GetComponentsInChildren<Transform>().Where(t => t.parent == scroll.transform).OrderBy(t => t.localPosition.y).Last();
		float y = tile.localPosition.y;
		int distance = BattleController.Report.distance;
		EngineHost.RunSeconds(1f);
		Assert.True(tile.localPosition.y < y - 4.5f);
		// One second of flight moves the tile down by more than 4.5 units and adds at least 45 to
		// the distance.
		Assert.True(BattleController.Report.distance >= distance + 45);
		// The label drops " M" and group commas before it is parsed. It may run ahead of the
		// stored distance by at most 1.
		Assert.InRange(int.Parse(battle.distanceLabel.text.Replace(" M", "").Replace(",", "")) - BattleController.Report.distance, 0, 1);

		CameraShake.shake(Vector3.right, Vector3.zero);
		EngineHost.RunSeconds(0.1f);
		Assert.NotEqual(0f, CameraShake.camShake.transform.localPosition.x);
		// After 0.7 s in all, the shake has ended and the camera is exactly back at zero.
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(Vector3.zero, CameraShake.camShake.transform.localPosition);

		// A new area with the volcano and the sea.
		scroll.ReadyBackground("bubbles", "volcano", "sea");
		RunUntil(scroll.BackgroundIsReady);
		scroll.SetBackground(0.4f, Color.white);
		// The volcano and the water are built some frames after SetBackground, so the test waits
		// for both.
		RunUntil(() => scroll.GetComponentInChildren<RealisticWater>() != null && scroll.GetComponentInChildren<Scene_008_Volcano>() != null);
		Material ground = scroll.GetComponentInChildren<Scene_008_Volcano>().ground.sharedMaterial;
		Material water = scroll.GetComponentInChildren<RealisticWater>().GetComponent<Renderer>().material;
		Vector2 flow = water.GetTextureOffset("_MainTex");
		// 72 single steps cover at least one full pulse: the ground's green swings between 0.5 and
		// 1.
		float[] tint = Enumerable.Range(0, 72).Select(i => { EngineHost.Step(); return ground.color.g; }).ToArray();
		Assert.Equal(0.5f, tint.Min(), 3);
		Assert.Equal(1f, tint.Max(), 3);
		Assert.True(water.GetTextureOffset("_MainTex").x > flow.x);
	}

	[Fact]
	public void StartingABattleSpendsEnergyAndTheChosenItemsOrSaysEnergyIsLow () {
		EnterBattleRoom();
		// Offline the start fails: the energy comes back and the player is told.
		Program.Run("network", "off");
		Tap("Start");
		EngineHost.RunSeconds(0.5f);
		Assert.Contains("5 / 5", Program.Labels());
		Assert.Contains(Text("offline"), Program.Labels());
		Program.Run("network", "on");
		EngineHost.RunSeconds(3f);
		DragoonSave.instance.erg1 = 0;
		// The energy is zeroed on both the device and the server, so neither side can start the
		// battle.
		LocalServer.Stats["erg1"].AsInt = 0;
		Tap("Start");
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == Text("ergLow"));
		EngineHost.RunSeconds(1f);
		// No "Loading" object exists, so the start never began, and the server's energy stays at
		// 0.
		Assert.Null(GameObject.Find("Loading"));
		Assert.Equal(0, LocalServer.Stats["erg1"].AsInt);

		// 40 minutes later the energy is back; the player owns one coin doubler and chooses it, and a charge start.
		LocalServer.ClockOffset = System.TimeSpan.FromMinutes(40);
		LocalServer.Player["items"]["CONSUM002C"].AsInt = 1;
		LocalServer.Player["items"]["CONSUM007C"].AsInt = 1;
		// Fetch is needed so the client sees the restored energy and the two items granted just
		// above.
		LocalServer.Fetch();
		Tap("CONSUM002C");
		Confirm("Use");
		// CONSUM007C is put into the chosen list directly, next to the doubler chosen by tap.
		UseItemTab.instance.items.Add("CONSUM007C");
		Tap("Start");
		// Starting spends one energy locally at once. The server matches it by the time the ship
		// is in place.
		Assert.Equal(4, DragoonSave.instance.erg1);
		EngineHost.RunSeconds(7f);
		Assert.Equal(4, LocalServer.Stats["erg1"].AsInt);
		Assert.Equal(0, LocalServer.Player["items"]["CONSUM002C"].AsInt);
		Assert.Equal(0, PlayerProfile.ItemList["CONSUM002C"].AsInt);
		Assert.True(battle.protagonist.gameObject.activeSelf);
		// This is the ship's start position before its charge run.
		Assert.Equal(new Vector3(0f, -10.3f, -10f), battle.protagonist.transform.position);
		// The ship charges for 6 s, and a foe's shot cannot hurt it meanwhile.
		EngineHost.RunSeconds(2.5f);
		Assert.True(battle.DropFX[2].activeSelf);
		battle.protagonist.Hurt(new Damage(DamageType.basic, 99));
		Assert.True(battle.protagonist.gameObject.activeSelf);
	}

	[Fact]
	public void DeathOpensTheReportWhichSendsTheResultAndShowsTheRewards () {
		EnterBattleRoom();
		DeckPets("P02_1");
		// A cooldown of -120 lets the first interstitial show.
		SetStatic(typeof(TelroTro.AdsController), "cooldownTimer", -120f);
		int ads = AppodealAds.Unity.Api.Appodeal.shown.Count;
		Fly();
		RunUntil(() => BattleController.Report.score > 0);
		ObjectPool.instance.GetObj<Drop>("coin2").Setup(ship.transform.position, 0f);
		EngineHost.Step();
		// With no internet, the result cannot be sent, and a retry prompt opens.
		Application.internetReachability = NetworkReachability.NotReachable;
		// A mob placed right on the ship, at (0, -10.3), kills it on the next Step.
		Spawn("imp", "1", 0f, -10.3f, 100f);
		EngineHost.Step();
		Assert.False(ship.gameObject.activeSelf);
		Assert.True(report.gameObject.activeSelf);
		int score = BattleController.Report.score, coin = BattleController.Report.coin, distance = BattleController.Report.distance;
		int imps = BattleController.Report.mobKilled[0]["imp"].AsInt;
		Assert.True(score > 0 && coin >= 10 && imps > 0);
		EngineHost.RunSeconds(0.5f);
		// The report counts up. Half a second in, the score is partway, and by 1.1 s all three
		// numbers are final.
		Assert.InRange(int.Parse(report.score.text), 1, score - 1);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(new[] { score, coin, distance }.Select(n => n.ToString()), new[] { report.score, report.coin, report.distance }.Select(l => l.text));

		Assert.Equal(Text("reportFail"), GameObject.Find("ConfirmationWindow").GetComponent<UILabel>().text);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Going back online and answering yes sends the result again.
		Tap("yes");
		EngineHost.RunSeconds(1.1f);
		// Both terms use integer division. For example, score 1000 and distance 450 give 50 + 4 =
		// 54 xp, and the pet then gets 54 / 2 = 27.
		int xp = score / 20 + distance / 100;
		Assert.Equal(xp.ToString(), report.xp.text);
		// The account starts with 1000 coins, and the coins picked up in the run are added to it.
		Assert.Equal(1000 + coin, (int)DragoonSave.instance.coin);
		Assert.Equal(1000 + coin, LocalServer.Stats["coin"].AsInt);
		Assert.Equal(score, LocalServer.Stats["score"].AsInt);
		Assert.Equal(distance, LocalServer.Stats["distance"].AsInt);
		Assert.Equal(xp, LocalServer.Stats["xp"].AsInt);
		Assert.Equal(imps, PlayerProfile.Achieve["imp"].AsInt);
		Assert.Equal(imps, LocalServer.Player["achieve"]["imp"].AsInt);
		Assert.Equal(xp / 2, PlayerProfile.PetList[0].xp);
		Assert.Equal(xp / 2, LocalServer.Player["pets"][0]["xp"].AsInt);
		Assert.Equal(1, PlayerPrefs.GetInt("playCount"));

		// One interstitial at most in 120 s, whether the report rolled one or not.
		TelroTro.AdsController.showInterstitial();
		TelroTro.AdsController.showInterstitial();
		Assert.Equal(ads + 1, AppodealAds.Unity.Api.Appodeal.shown.Count);

		Tap("Close");
		EngineHost.RunSeconds(7f);
		// After Close the ship flies out and settles at y -36.5 while the town comes back.
		Assert.Equal(new Vector3(0f, -36.5f, -10f), ship.transform.position);
		Assert.NotNull(Program.Tappable("Battle"));
		// Once the 120 s cooldown has passed, a further interstitial shows.
		EngineHost.RunSeconds(120f);
		TelroTro.AdsController.showInterstitial();
		Assert.Equal(ads + 2, AppodealAds.Unity.Api.Appodeal.shown.Count);
	}

	/// <summary>Puts pets of these types (level 1) in the account's deck; the town wakes up again with them.</summary>
	static void DeckPets (params string[] types) {
		for (int i = 0; i < types.Length; i++) {
			// Ids start at 101. For example, ("P13_1", "P01_1") gives pets 101 and 102, in deck
			// 0's slots 0 and 1.
			LocalServer.Player["pets"][i] = JSONNode.Parse("{\"id\": " + (101 + i) + ", \"type\": \"" + types[i] + "\", \"level\": 1, \"xp\": 0}");
			LocalServer.Player["decks"][0]["pets"][i].AsInt = 101 + i;
		}
		// The client re-reads the account, and WakeUp rebuilds the town's hatchlings from it. The
		// 3.5 s let them settle before the battle starts.
		LocalServer.Fetch();
		Town.WakeUp();
		EngineHost.RunSeconds(3.5f);
	}

	/// <summary>A pooled mob, set up as the spawner does; speed 0 keeps it in place.</summary>
	static Mob Spawn (string mob, string skin, float x, float y, float hp) {
		Mob m = ObjectPool.instance.GetObj<Mob>(mob);
		// Speed 0 keeps the mob where it is placed. hp is its starting hitpoint.
		m.Setup(skin, new Vector3(x, y, 0f), 0f, hp);
		return m;
	}

	/// <summary>The active pooled objects of this prefab.</summary>
	static GameObject[] Active (string prefab) {
		// Unity's GetComponentsInChildren skips inactive objects by default, so only live clones
		// count. Pooled copies carry the prefab name plus "(Clone)".
		return ObjectPool.instance.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();
	}

	static void RunUntil (System.Func<bool> done, float seconds = 10f) {
		// The loop makes at most seconds × 60 Step calls, for example 600 for the default 10. It
		// stops early once done is true.
		for (int i = 0; i < seconds * 60f && !done(); i++) EngineHost.Step();
		// done is checked once more after the loop, so a condition that never comes true fails
		// here with "timed out".
		Assert.True(done(), "timed out");
	}

	static void SetField (object target, string field, object value) {
		// This reaches public and private instance fields. If the name does not exist, GetField
		// returns null and SetValue throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
