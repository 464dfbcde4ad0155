using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The battle room (the town's Battle panel: the items for the next battle and Start) and the battle beside the
/// town: the ships' battle parts, the camera, the backdrop, BattleController with its HUD, pause menu and the closed
/// report. In a battle the ship follows swipes (the touches nothing else takes go to BattleController); the HUD's
/// buttons sit on its covers, which are there from the take-off until the town is back.
/// </summary>
public static partial class ShooterScene {
	static void BuildRoom (DragoonTown town) {
		BattleRoom room = Panel<BattleRoom>(town, "Battle", "BattleRoom");
		Click(Button("Start", room.gameObject, "Start"), room, "StartGame");
		UseItemTab items = (UseItemTab)ItemTab(Part<UseItemTab>(room.transform, "UseItemTab"), "Use");
		UseItemBut[] buttons = new[] { "CONSUM008C", "CONSUM002A", "CONSUM002C" }.Select(item => {
			UseItemBut b = Button(item, items.gameObject).AddComponent<UseItemBut>();
			b.item = item;
			b.inUse = Part<UILabel>(b.transform, "inUse");
			return b;
		}).ToArray();
		items.CONSUM002A = buttons[1];
		items.CONSUM002C = buttons[2];
	}

	static GameObject BuildBattle (DragoonTown town, GalleryTab gallery) {
		GameObject root = Root("Battle");
		Transform rig = Part<CameraShake>(root.transform, "Shake").transform;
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

		ScrollBackground scroll = Part<ScrollBackground>(root.transform, "ScrollBackground");
		scroll.mapSize = 20f;
		scroll.Fog_SR = Part<SpriteRenderer>(scroll.transform, "fog");
		scroll.Level_FX = Part<Transform>(scroll.transform, "levelFX");
		scroll.transitParticles = Part<ParticleSystem>(scroll.transform, "transit", false);

		BattleController battle = Part<BattleController>(root.transform, "BattleController");
		battle.chars = town.chars;
		battle.MobCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		// The HUD fades in as the battle starts and out as the ship dies.
		battle.hud = Part<UISprite>(root.transform, "battleHud");
		battle.hud.alpha = 0;
		Transform hud = battle.hud.transform;
		battle.scoreLabel = Part<UILabel>(hud, "score");
		battle.coinLabel = Part<UILabel>(hud, "battleCoin");
		battle.distanceLabel = Part<UILabel>(hud, "distance");
		battle.bombLabel = Part<UILabel>(hud, "bomb");
		battle.bombLabelFlash = Part<UILabel>(hud, "bombFlash");
		battle.bombCooldown = Part<UISprite>(hud, "bombCooldown");
		battle.cannonSprite = Part<UISprite>(hud, "cannon");
		battle.covers = new[] { Part<Transform>(hud, "coverL", false), Part<Transform>(hud, "coverR", false) };
		Click(Button("Cannon", battle.covers[0].gameObject, "Cannon"), battle, "ChangeCannon");
		Click(Button("Bomb", battle.covers[0].gameObject, "Bomb"), battle, "UseBomb");
		Click(Button("Pause", battle.covers[1].gameObject, "Pause"), battle, "TogglePause");
		battle.DropFX = Enumerable.Range(0, 6).Select(i => Part<Transform>(root.transform, "dropFX" + i, false).gameObject).ToArray();
		// Pausing opens the menu; Resume unpauses and closes it.
		battle.pauseMenu = Obj("pauseMenu", root, false);
		Click(Button("Resume", battle.pauseMenu, "Resume"), battle, "TogglePause").AddComponent<OpenPanelButton>();
		Click(Button("Quit", battle.pauseMenu, "Quit"), battle, "QuitBattle");
		battle.warningSprite = Part<UISprite>(root.transform, "warning");
		battle.warningRed = Part<SpriteRenderer>(root.transform, "warningRed");
		battle.warningTiles = new[] { Part<UISprite>(root.transform, "tile0"), Part<UISprite>(root.transform, "tile1") };
		battle.warningTiles[1].transform.localPosition = new Vector3(100f, 0f, 0f);

		// The report opens when the ship dies; its Close leads back to the town.
		BattleReport report = battle.report = Part<BattleReport>(root.transform, "Report", false);
		Transform r = report.transform;
		report.score = Part<UILabel>(r, "score");
		report.coin = Part<UILabel>(r, "coin");
		report.distance = Part<UILabel>(r, "distance");
		report.xp = Part<UILabel>(r, "xp");
		report.killList = new[] { Part<UILabel>(r, "mobs"), Part<UILabel>(r, "bosses") };
		report.xpBar = new[] { Part<UISprite>(r, "xpBarL"), Part<UISprite>(r, "xpBarR") };
		report.petSprite = new[] { Part<UI2DSprite>(r, "petL"), Part<UI2DSprite>(r, "petR") };
		report.petLvl = new[] { Part<UILabel>(r, "lvlL"), Part<UILabel>(r, "lvlR") };
		report.gallery = gallery;
		UIButtonActivate close = Button("Close", report.gameObject, "Close").AddComponent<UIButtonActivate>();
		close.target = report.gameObject;
		close.state = false;
		return root;
	}

	static Hitbox Box (float w, float h, float y) {
		return new Hitbox { Size = new Vector3(w, h, 0f), Center = new Vector3(0f, y, 0f) };
	}
}
