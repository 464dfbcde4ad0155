using System;
using SimpleJSON;
using UnityEngine;
using ZallaDexLogin;
using static SceneKit;

/// <summary>
/// The town's panels as the scene sets them (pets, eggs, gallery, training, tavern, check-in, trophies, guild), each
/// closed and opened by a town button of its name, built beside the start program's town after a new guest signs in.
/// </summary>
public abstract class TownScene : TestHost {
	protected DragoonTown town;
	protected GalleryTab gallery;
	protected PetTab pets;
	protected EggBuyButton[] eggButtons = new EggBuyButton[2];
	protected TrainingGround training;
	protected Tavern tavern;
	protected CheckinTab checkin;
	protected TrophyPanel trophies;
	protected Guild guild;
	GameObject root;

	protected void Build (int hero = 0) {
		StartShooterInTown(hero);
		town = DragoonTown.instance;
		// The welcome mail opens once the town's buttons have flashed; the player closes it.
		Run(2);
		Press("Close");
		root = town.gameObject;

		GameObject p = Panel("Gallery");
		gallery = p.AddComponent<GalleryTab>();
		gallery.desLabel = Label("Description", p);
		for (int i = 0; i < 30; i++) {
			GalleryButton b = Button(PetType(i), p).AddComponent<GalleryButton>();
			b.item = PetType(i);
			b.itemSprite = Obj("Icon", b.gameObject).AddComponent<UI2DSprite>();
			b.itemSprite.sprite2D = new Sprite { name = PetType(i) };
			gallery.buttons[i] = b;
		}

		p = Panel("Pets");
		pets = p.AddComponent<PetTab>();
		pets.gallery = gallery;
		pets.desLabel = Label("Description", p);
		pets.xpBar = Obj("XpBar", p).AddComponent<UISprite>();
		pets.scrollView = Obj("List", p).AddComponent<UIPanel>();
		PetButton template = Button("PetButton", pets.scrollView.gameObject).AddComponent<PetButton>();
		template.itemSprite = Obj("Icon", template.gameObject).AddComponent<UI2DSprite>();
		template.lrLabel = Label("LR", template.gameObject);
		pets.buttonTemplate = template.gameObject;
		Click(Button("Left", p), pets, "Left");
		Click(Button("Right", p), pets, "Right");
		Click(Button("Release", p), pets, "Abandon");

		p = Panel("Eggs");
		EggTab eggs = p.AddComponent<EggTab>();
		for (int i = 0; i < 30; i++) eggs.petSprites[i] = new Sprite { name = PetType(i) };
		for (int i = 0; i < 2; i++) {
			eggs.eggs[i] = Obj("Egg" + (i + 1), p);
			EggBuyButton b = eggButtons[i] = Button(i == 0 ? "EggCoin" : "EggGem", p).AddComponent<EggBuyButton>();
			b.type = (EggBuyButton.EggEnum)i;
			b.mySprite = b.GetComponent<UISprite>();
			b.myLabel = Label("Label", b.gameObject);
			b.couponCount = Label("Tickets", b.gameObject);
			b.eggAnim = eggs.eggs[i].AddComponent<Animator>();
			b.eggAnim.triggers["open"] = "Base.GG02";
			b.petSprite = Obj("Pet", eggs.eggs[i]).AddComponent<SpriteRenderer>();
		}

		p = Panel("Training");
		training = p.AddComponent<TrainingGround>();
		training.elementSprite = new UISprite[9];
		training.elementLvlLabel = new UILabel[9];
		for (int i = 0; i < 9; i++) {
			GameObject e = Button("Element" + i, p);
			e.AddComponent<TrainingButton>().element = i;
			training.elementSprite[i] = e.GetComponent<UISprite>();
			training.elementLvlLabel[i] = Label("Level", e);
		}
		training.priceLabel = Label("Price", p);
		training.desLabel = Label("Description", p);
		GameObject train = Button("Train", p);
		training.buyButton = train.GetComponent<UISprite>();
		training.buyButtonLabel = Label("Label", train);
		Click(train, training, "Train");

		p = Panel("Tavern");
		tavern = p.AddComponent<Tavern>();
		tavern.missionDes = Label("Mission", p);
		tavern.coin = Label("Coin", p);
		tavern.xp = Label("XP", p);
		tavern.button = Button("Collect", p);
		Click(tavern.button, tavern, "Collect");

		p = Panel("Checkin");
		checkin = p.AddComponent<CheckinTab>();
		checkin.dayLabel = Label("Day", p);
		for (int i = 0; i < 28; i++) checkin.buttons[i] = Slot(Button("Day" + (i + 1), p));

		p = Panel("Trophies");
		trophies = p.AddComponent<TrophyPanel>();
		trophies.myPanel = Obj("List", p).AddComponent<UIPanel>();
		trophies.panelTrans = trophies.myPanel.transform;
		trophies.panelTrans.localPosition = new Vector3(0, 150, 0);
		for (int i = 0; i < 7; i++) {
			TrophyButt row = trophies.buttons[i] = Obj("Trophy" + i, trophies.myPanel.gameObject).AddComponent<TrophyButt>();
			row.desLabel = Label("Description", row.gameObject);
			row.rewardSprite = Slot(Button("Reward", row.gameObject));
			row.collectButton = Button("Collect", row.gameObject).GetComponent<UISprite>();
			row.collectLabel = Label("Label", row.collectButton.gameObject);
			Click(row.collectButton.gameObject, row, "Collect");
		}

		p = Panel("Guild");
		guild = p.AddComponent<Guild>();
		guild.dark = Obj("Dark", p).AddComponent<SpriteRenderer>();
		guild.charDes = Label("HeroText", p);
		guild.touch = Obj("Background", p).AddComponent<TouchBackground>();
		guild.guildUI = Obj("GuildUI", p).AddComponent<UISprite>();
		guild.buttonConfirm = Button("Choose", guild.guildUI.gameObject);
		guild.buttonConfirm.AddComponent<GuildConfirm>();
		guild.buttonBuy = Button("Hire", guild.guildUI.gameObject);
		guild.buttonBuy.AddComponent<GuildConfirm>();
		for (int i = 0; i < 3; i++) {
			StartPortrait s = guild.characters[i] = Button("GuildHero" + (i + 1), p).AddComponent<StartPortrait>();
			s.charIdx = i;
			s.character = Obj("character", s.gameObject).AddComponent<SpriteRenderer>();
			s.rune = Obj("rune", s.gameObject).AddComponent<SpriteRenderer>();
		}
	}

	/// <summary>Changes the account as play elsewhere would, then the client reads it back as it does on signing in.</summary>
	protected static void Account (Action<JSONNode> change) {
		change(LocalServer.Player);
		LocalServer.Fetch();
		DragoonSave.UpdateStats(PlayerProfile.playerStats);
		DragoonTown.instance.updateHUD();
	}

	protected static void Run (float seconds = 0.5f) { EngineHost.RunSeconds(seconds); }
	/// <summary>Taps each in turn, half a second apart, as a player does.</summary>
	protected static void Press (params string[] names) {
		foreach (string name in names) {
			Tap(name);
			Run();
		}
	}
	protected static string PetType (int i) { return "P" + (i / 2).ToString("00") + "_" + (i % 2 + 1); }

	/// <summary>An inactive panel under the town and the town button that opens it.</summary>
	GameObject Panel (string name) {
		GameObject panel = Obj(name + "Panel", root, false);
		OpenPanelButton open = Button(name, root).AddComponent<OpenPanelButton>();
		open.panel = panel;
		Array.Resize(ref town.townButtons, town.townButtons.Length + 1);
		town.townButtons[town.townButtons.Length - 1] = open;
		return panel;
	}

	static CheckinButt Slot (GameObject go) {
		CheckinButt slot = go.AddComponent<CheckinButt>();
		slot.mySprite = go.GetComponent<UISprite>();
		slot.itemSprite = Obj("Item", go).AddComponent<UISprite>();
		slot.tick = Obj("Tick", go).AddComponent<UISprite>();
		slot.tick.enabled = false;
		slot.qtyLabel = Label("Qty", go);
		return slot;
	}
}
