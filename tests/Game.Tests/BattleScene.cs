using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;
using static SceneKit;

/// <summary>
/// A signed-in player in the start program's town, with the battle scene beside it as the scene sets it (the ships'
/// battle parts, the battle room, the camera, the backdrop, the battle HUD and the closed report). Fly() takes off.
/// </summary>
public abstract class BattleScene : TestHost {
	protected DragoonTown town;
	protected BattleController battle;
	protected ScrollBackground scroll;
	protected BattleReport report;
	protected BattleRoom room;
	protected UseItemTab itemTab;
	protected Dragoon ship;
	Transform root;

	/// <summary>Signs a new guest in through the start screen, builds the battle scene and opens the battle room.</summary>
	protected void Build () {
		StartShooterInTown();
		town = DragoonTown.instance;
		root = Root("Battle").transform;
		Transform rig = Part<CameraShake>(root, "Shake").transform;
		Part<Camera>(rig, "Main Camera").gameObject.tag = "MainCamera";
		for (int i = 0; i < 3; i++) {
			Dragoon d = town.chars[i];
			d.elementMultiplier = new[] { 1f, 1f, 1f };
			d.damageMultiplier = d.fireRateMultiplier = 1f;
			d.hitbox = Box(0.8f, 1.2f, 0f);
			d.collector = Box(3f, 3f, 0f);
			DragoonBomb bomb = d.bomb = Part<DragoonBomb>(d.transform, "bomb");
			bomb.type = DamageType.fire + i;
			bomb.hitbox = Box(17f, 16f, 8f);
			bomb.ritualEmitter = new[] { bomb.gameObject.AddComponent<ParticleEmitter>(), bomb.gameObject.AddComponent<ParticleEmitter>() };
			bomb.bombEmitter = new[] { bomb.gameObject.AddComponent<ParticleEmitter>(), bomb.gameObject.AddComponent<ParticleEmitter>() };
		}
		foreach (Hatchling h in town.hatchlings) h.hitbox = new Hitbox { isSphere = true, Size = Vector3.one };

		room = Part<BattleRoom>(root, "BattleRoom", false);
		OpenPanelButton open = Part<OpenPanelButton>(root, "Battle");
		open.panel = room.gameObject;
		open.gameObject.AddComponent<BoxCollider>();
		town.townButtons = town.townButtons.Append(open).ToArray();
		itemTab = Part<UseItemTab>(room.transform, "UseItemTab");
		itemTab.itemDescription = Part<UILabel>(itemTab.transform, "description");
		itemTab.ownQty = Part<UILabel>(itemTab.transform, "qty");
		itemTab.buttonLabel = Part<UILabel>(itemTab.transform, "buttonLabel");
		itemTab.buyButton = Part<BoxCollider>(itemTab.transform, "use");
		itemTab.buyButton.gameObject.AddComponent<UISprite>();
		itemTab.chosenItem = "CONSUM002C";
		foreach (string item in new[] { "CONSUM002C", "CONSUM002A" }) {
			UseItemBut button = Part<UseItemBut>(itemTab.transform, item);
			button.item = item;
			button.inUse = Part<UILabel>(button.transform, "inUse");
			button.gameObject.AddComponent<UISprite>();
			button.gameObject.AddComponent<BoxCollider>();
			typeof(UseItemTab).GetField(item).SetValue(itemTab, button);
		}

		scroll = Part<ScrollBackground>(root, "ScrollBackground");
		scroll.mapSize = 20f;
		scroll.Fog_SR = Part<SpriteRenderer>(scroll.transform, "fog");
		scroll.Level_FX = Part<Transform>(scroll.transform, "levelFX");
		scroll.transitParticles = Part<ParticleSystem>(scroll.transform, "transit", false);

		battle = Part<BattleController>(root, "BattleController");
		battle.chars = town.chars;
		battle.MobCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		battle.hud = Part<UISprite>(root, "battleHud");
		battle.scoreLabel = Part<UILabel>(root, "score");
		battle.coinLabel = Part<UILabel>(root, "battleCoin");
		battle.distanceLabel = Part<UILabel>(root, "distance");
		battle.bombLabel = Part<UILabel>(root, "bomb");
		battle.bombLabelFlash = Part<UILabel>(root, "bombFlash");
		battle.bombCooldown = Part<UISprite>(root, "bombCooldown");
		battle.cannonSprite = Part<UISprite>(root, "cannon");
		battle.covers = new[] { Part<Transform>(root, "coverL", false), Part<Transform>(root, "coverR", false) };
		battle.DropFX = Enumerable.Range(0, 6).Select(i => Part<Transform>(root, "dropFX" + i, false).gameObject).ToArray();
		battle.pauseMenu = Part<Transform>(root, "pauseMenu", false).gameObject;
		battle.warningSprite = Part<UISprite>(root, "warning");
		battle.warningRed = Part<SpriteRenderer>(root, "warningRed");
		battle.warningTiles = new[] { Part<UISprite>(root, "tile0"), Part<UISprite>(root, "tile1") };
		battle.warningTiles[1].transform.localPosition = new Vector3(100f, 0f, 0f);

		report = battle.report = Part<BattleReport>(root, "Report", false);
		Transform r = report.transform;
		report.score = Part<UILabel>(r, "score");
		report.coin = Part<UILabel>(r, "coin");
		report.distance = Part<UILabel>(r, "distance");
		report.xp = Part<UILabel>(r, "xp");
		report.killList = new[] { Part<UILabel>(r, "mobs"), Part<UILabel>(r, "bosses") };
		report.xpBar = new[] { Part<UISprite>(r, "xpBarL"), Part<UISprite>(r, "xpBarR") };
		report.petSprite = new[] { Part<UI2DSprite>(r, "petL"), Part<UI2DSprite>(r, "petR") };
		report.petLvl = new[] { Part<UILabel>(r, "lvlL"), Part<UILabel>(r, "lvlR") };
		report.gallery = Part<GalleryTab>(root, "Gallery", false);
		report.gallery.desLabel = Part<UILabel>(report.gallery.transform, "des");
		for (int i = 0; i < 30; i++) {
			GalleryButton b = report.gallery.buttons[i] = Part<GalleryButton>(report.gallery.transform, "pet" + i);
			b.item = string.Format("P{0:00}_{1}", i / 2, i % 2 + 1);
			b.itemSprite = b.gameObject.AddComponent<UI2DSprite>();
		}
		root.gameObject.SetActive(true);
		EngineHost.RunSeconds(1f);
		Tap("Battle");
	}

	/// <summary>Puts pets of these types (level 1) in the account's deck; the town wakes up again with them.</summary>
	protected void DeckPets (params string[] types) {
		for (int i = 0; i < types.Length; i++) {
			LocalServer.Player["pets"][i] = JSONNode.Parse("{\"id\": " + (101 + i) + ", \"type\": \"" + types[i] + "\", \"level\": 1, \"xp\": 0}");
			LocalServer.Player["decks"][0]["pets"][i].AsInt = 101 + i;
		}
		LocalServer.Fetch();
		town.WakeUp();
		EngineHost.RunSeconds(3.5f);
	}

	/// <summary>From the town: take off and run until the ship fights (its intro is done), with a repeatable Random.</summary>
	protected void Fly () {
		UnityEngine.Random.InitState(7);
		town.StartBattle();
		EngineHost.RunSeconds(6.5f);
		ship = battle.protagonist;
		Assert.True(ship.gameObject.activeSelf);
	}


	static Hitbox Box (float w, float h, float y) {
		return new Hitbox { Size = new Vector3(w, h, 0f), Center = new Vector3(0f, y, 0f) };
	}

	/// <summary>A pooled mob, set up as the spawner does; speed 0 keeps it in place.</summary>
	protected static Mob Spawn (string mob, string skin, float x, float y, float hp) {
		Mob m = ObjectPool.instance.GetObj<Mob>(mob);
		m.Setup(skin, new Vector3(x, y, 0f), 0f, hp);
		return m;
	}

	/// <summary>The active pooled objects of this prefab.</summary>
	protected static GameObject[] Active (string prefab) {
		return ObjectPool.instance.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();
	}

	protected static void RunUntil (Func<bool> done, float seconds = 10f) {
		for (int i = 0; i < seconds * 60f && !done(); i++) EngineHost.Step();
		Assert.True(done(), "timed out");
	}

	protected static void SetField (object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
