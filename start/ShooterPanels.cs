/*
 * Fills every town panel with its labels, buttons and templates from code. Each panel comes from
 * Panel, which takes it closed under the town, adds its Close button and registers the town button
 * that opens it. BuildPanels then sets the panel script's fields to parts found or built under it,
 * and Click hooks buttons to panel methods by name. A parent part is always set before its
 * children are read from it, so the order of steps inside each panel matters. Several panels'
 * arrays are written by index without being allocated here, so those scripts must already hold
 * enough slots.
 */
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The town's panels, each closed under the town with its Close, and opened by a town button of its name once the
/// hero has landed: the shops, mail, ranking, support, profile, rename, settings, pets, eggs, gallery, training,
/// tavern, check-in, trophies and guild. A button that calls a method does so as NGUI's On Click list does.
/// </summary>
public static partial class ShooterScene {
	/// <summary>Builds the panels; returns the gallery, which the battle report reads the pets' pictures from.</summary>
	static GalleryTab BuildPanels (DragoonTown town) {
		BuyCoinTab coins = Panel<BuyCoinTab>(town, "CoinShop");
		coins.priceLabel = Part<UILabel>(coins.transform, "price");
		// One button per gem price, Coins10 and Coins50, each carrying its gemCost.
		foreach (int cost in new[] { 10, 50 }) Button("Coins" + cost, coins.gameObject).AddComponent<BuyCoinBut>().gemCost = cost;
		Click(Button("BuyCoins", coins.gameObject), coins, "confirmBuy");

		BuyGemTab gems = Panel<BuyGemTab>(town, "GemShop");
		gems.priceLabel = Part<UILabel>(gems.transform, "price");
		gems.sku = "com.dragoon.10";
		Button("Gems300", gems.gameObject).AddComponent<BuyGemBut>().sku = "com.dragoon.300";
		Click(Button("BuyGems", gems.gameObject), gems, "confirmBuy");

		// ItemTab fills the parts that buy tabs share and names the confirm button Buy.
		BuyItemTab items = ItemTab(Panel<BuyItemTab>(town, "ItemShop"), "Buy");
		foreach (string item in new[] { "CONSUM002C", "CONSUM002A" }) Button(item, items.gameObject).AddComponent<BuyItemBut>().item = item;

		// The mail list and its reader; the mail panel opens once by itself on unread mail.
		Transform box = Panel<Transform>(town, "Mail");
		town.mailPanel = box.gameObject;
		MailController mailList = Part<MailController>(box, "List");
		// The list starts with no buttons. The MailButton made below is kept only as
		// buttonTemplate.
		mailList.buttons = new MailButton[0];
		mailList.scrollView = Part<UIPanel>(mailList.transform, "Scroll");
		MailPanel reader = Part<MailPanel>(box, "Reader", false);
		// The list and the reader point at each other: the list holds the reader's object as its
		// panel, and the reader holds the list as mailController.
		mailList.panel = reader.gameObject;
		reader.mailController = mailList;
		reader.mailbodyLabel = Part<UILabel>(reader.transform, "Body");
		reader.attachment = Part<Transform>(reader.transform, "Attachment").gameObject;
		reader.attachmentLabel = Part<UILabel>(reader.attachment.transform, "attachmentLabel");
		// The collect button sits under the attachment, so hiding the attachment hides it too. Its
		// UIButton is what collectButton stores.
		reader.collectButton = Click(Button("Collect", reader.attachment), reader, "collectReward").AddComponent<UIButton>();
		reader.collectLabel = Part<UILabel>(reader.collectButton.transform, "collectLabel");
		reader.delButton = Click(Button("Delete", reader.gameObject), reader, "deleteMail");
		reader.urlButton = Button("Link", reader.gameObject).AddComponent<ButtonURL>();
		Click(Button("Back", reader.gameObject), reader, "goBack");
		// The one mail button is made inside the scroll view and linked to the reader before it
		// becomes the template.
		MailButton mail = Button("MailButton", mailList.scrollView.gameObject).AddComponent<MailButton>();
		mail.subjectLabel = Part<UILabel>(mail.transform, "Subject");
		mail.readLabel = Part<UILabel>(mail.transform, "New");
		mail.readLabel.text = "New";
		mail.mailPanel = reader;
		mailList.buttonTemplate = mail.gameObject;

		// The ranking: three statistics, three boards (the nearby board pressed whenever it opens), 12 pooled rows.
		LeaderBoardController ranking = Panel<LeaderBoardController>(town, "Ranking");
		Transform board = ranking.transform;
		ranking.boardName = Part<UILabel>(board, "title");
		ranking.myRank = Part<UILabel>(board, "myRank");
		ranking.myScore = Part<UILabel>(board, "myScore");
		ranking.myPanel = Part<UIPanel>(board, "Rows");
		ranking.panelTrans = ranking.myPanel.transform;
		ranking.panelTrans.localPosition = new Vector3(-104, -80, 0);
		LeaderBoardRow row = Part<LeaderBoardRow>(ranking.panelTrans, "Row");
		row.rank = Part<UILabel>(row.transform, "rank");
		row.playerName = Part<UILabel>(row.transform, "name");
		row.score = Part<UILabel>(row.transform, "score");
		ranking.rowTemplate = row.gameObject;
		ranking.rowCount = 12;
		ranking.ScrollBar = Part<UIScrollBar>(board, "ScrollBar");
		string[] keys = { "playerLvl", "score", "distance" };
		LeaderBoardKeyButton[] keyButtons = new LeaderBoardKeyButton[3];
		LeaderBoardBoardButton[] boardButtons = new LeaderBoardBoardButton[3];
		// Index i pairs key i (playerLvl, score, distance) with board i (me, friend, top). Each
		// board button is named from the enum value's text.
		for (int i = 0; i < 3; i++) {
			LeaderBoardKeyButton k = keyButtons[i] = Button(keys[i], board.gameObject).AddComponent<LeaderBoardKeyButton>();
			k.key = keys[i];
			k.mySprite = k.GetComponent<UISprite>();
			k.boardController = ranking;
			LeaderBoardBoardButton b = boardButtons[i] = Button(((leaderboardType)i).ToString(), board.gameObject).AddComponent<LeaderBoardBoardButton>();
			b.type = (leaderboardType)i;
			b.mySprite = b.GetComponent<UISprite>();
			b.boardController = ranking;
		}
		for (int i = 0; i < 3; i++) {
			// Each button's neigbor pair is the other two buttons. For i = 1 that is indices 2 and
			// 0, from (i + 1) % 3 and (i + 2) % 3.
			keyButtons[i].neigbor = new[] { keyButtons[(i + 1) % 3], keyButtons[(i + 2) % 3] };
			boardButtons[i].neigbor = new[] { boardButtons[(i + 1) % 3], boardButtons[(i + 2) % 3] };
		}
		// Only index 0 of each row is default: playerLvl and me. The me board alone also gets
		// DefaultButton.
		keyButtons[0].defaultButton = boardButtons[0].defaultButton = true;
		boardButtons[0].gameObject.AddComponent<DefaultButton>();

		BugReportController chat = Panel<BugReportController>(town, "Support");
		chat.textList = Part<UITextList>(chat.transform, "Chat");
		chat.textList.textLabel = Part<UILabel>(chat.textList.transform, "Text");
		// The chat input is a button object with a UIInput whose Label child holds the text.
		// BugReportInput is added beside it and shares the controller's text list.
		UIInput input = Button("ChatInput", chat.gameObject).AddComponent<UIInput>();
		input.label = Part<UILabel>(input.transform, "Label");
		chat.myInput = input.gameObject.AddComponent<BugReportInput>();
		chat.myInput.myController = chat;
		chat.myInput.textList = chat.textList;

		DragoonProfile profile = Panel<DragoonProfile>(town, "Profile");
		profile.playerStats = Part<UILabel>(profile.transform, "Stats");
		profile.profilePic = Part<UITexture>(profile.transform, "Picture");
		string[] social = { "ShareFB", "Invite", "ShareGoogle" };
		for (int i = 0; i < 3; i++) {
			SocialButton s = Button(social[i], profile.gameObject).AddComponent<SocialButton>();
			s.myController = profile;
			// The cast gives enum values 0, 1 and 2 to ShareFB, Invite and ShareGoogle, so this
			// array's order must follow FbSocialType.
			s.type = (SocialButton.FbSocialType)i;
		}

		RenamePanel rename = Panel<RenamePanel>(town, "Rename");
		rename.nameInput = Button("NameInput", rename.gameObject).AddComponent<UIInput>();
		rename.nameInput.label = Part<UILabel>(rename.nameInput.transform, "Label");
		Click(Button("RenameOK", rename.gameObject), rename, "Rename");

		SysSettingPanel settings = Panel<SysSettingPanel>(town, "Settings");
		Transform options = settings.transform;
		// The volume and sensitivity sliders follow a swipe along them.
		settings.soundBar = Button("Sound", options.gameObject).AddComponent<UISlider>();
		settings.musicBar = Button("Music", options.gameObject).AddComponent<UISlider>();
		settings.senseBar = Button("Sensitivity", options.gameObject).AddComponent<UISlider>();
		// These are the same codes ShephardInit.Awake chooses. langButtons[i] holds the sprite for
		// langs[i], and the array must already have three slots.
		string[] langs = { "zh-tw", "jp", "en" };
		for (int i = 0; i < 3; i++) {
			LanguageButton l = Button(langs[i], options.gameObject).AddComponent<LanguageButton>();
			l.lang = langs[i];
			settings.langButtons[i] = l.GetComponent<UISprite>();
		}
		Click(Button("Apply", options.gameObject), settings, "applySettings");
		// CloudOn sets on to true and NametagOn sets on to 1. Their partners leave on unset.
		Button("CloudOn", options.gameObject).AddComponent<CloudButton>().on = true;
		Button("CloudOff", options.gameObject).AddComponent<CloudButton>();
		Button("NametagOff", options.gameObject).AddComponent<NametagOptionButt>();
		Button("NametagOn", options.gameObject).AddComponent<NametagOptionButt>().on = 1;

		PetTab pets = Panel<PetTab>(town, "Pets");
		GameObject p = pets.gameObject;
		pets.desLabel = Label("Description", p);
		pets.xpBar = Obj("XpBar", p).AddComponent<UISprite>();
		pets.scrollView = Obj("List", p).AddComponent<UIPanel>();
		// The list's single pet button, with its icon and LR label, serves as the template.
		PetButton template = Button("PetButton", pets.scrollView.gameObject).AddComponent<PetButton>();
		template.itemSprite = Obj("Icon", template.gameObject).AddComponent<UI2DSprite>();
		template.lrLabel = Label("LR", template.gameObject);
		pets.buttonTemplate = template.gameObject;
		Click(Button("Left", p), pets, "Left");
		Click(Button("Right", p), pets, "Right");
		Click(Button("Release", p), pets, "Abandon");

		EggTab eggs = Panel<EggTab>(town, "Eggs");
		p = eggs.gameObject;
		// Each of the thirty sprites carries only its PetType name. petSprites must already hold
		// thirty slots, and the eggs array must hold two.
		for (int i = 0; i < 30; i++) eggs.petSprites[i] = new Sprite { name = PetType(i) };
		for (int i = 0; i < 2; i++) {
			eggs.eggs[i] = Obj("Egg" + (i + 1), p);
			EggBuyButton b = Button(i == 0 ? "EggCoin" : "EggGem", p).AddComponent<EggBuyButton>();
			// i = 0 makes EggCoin with EggEnum value 0, and i = 1 makes EggGem with value 1. Each
			// buy button drives the animator and pet sprite of the egg at the same index.
			b.type = (EggBuyButton.EggEnum)i;
			b.mySprite = b.GetComponent<UISprite>();
			b.myLabel = Label("Label", b.gameObject);
			b.couponCount = Label("Tickets", b.gameObject);
			b.eggAnim = eggs.eggs[i].AddComponent<Animator>();
			b.eggAnim.triggers["open"] = "Base.GG02";
			b.petSprite = Obj("Pet", eggs.eggs[i]).AddComponent<SpriteRenderer>();
		}

		// The gallery is stored on the pet tab and is also the value that BuildPanels returns.
		GalleryTab gallery = pets.gallery = Panel<GalleryTab>(town, "Gallery");
		p = gallery.gameObject;
		gallery.desLabel = Label("Description", p);
		for (int i = 0; i < 30; i++) {
			GalleryButton b = Button(PetType(i), p).AddComponent<GalleryButton>();
			b.item = PetType(i);
			b.itemSprite = Obj("Icon", b.gameObject).AddComponent<UI2DSprite>();
			b.itemSprite.sprite2D = new Sprite { name = PetType(i) };
			// gallery.buttons must already hold thirty slots. Button i is named and keyed by
			// PetType(i).
			gallery.buttons[i] = b;
		}

		TrainingGround training = Panel<TrainingGround>(town, "Training");
		p = training.gameObject;
		// Training allocates its own nine-slot arrays here, unlike the other panels.
		training.elementSprite = new UISprite[9];
		training.elementLvlLabel = new UILabel[9];
		for (int i = 0; i < 9; i++) {
			GameObject e = Button("Element" + i, p);
			// Element i's index, 0 to 8, is shared by its TrainingButton and both training arrays.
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

		Tavern tavern = Panel<Tavern>(town, "Tavern");
		p = tavern.gameObject;
		tavern.missionDes = Label("Mission", p);
		tavern.coin = Label("Coin", p);
		tavern.xp = Label("XP", p);
		tavern.button = Button("Collect", p);
		Click(tavern.button, tavern, "Collect");

		CheckinTab checkin = Panel<CheckinTab>(town, "Checkin");
		checkin.dayLabel = Label("Day", checkin.gameObject);
		// Buttons are named Day1 to Day28 but stored at indices 0 to 27, in a buttons array that
		// must already hold 28 slots.
		for (int i = 0; i < 28; i++) checkin.buttons[i] = Slot(Button("Day" + (i + 1), checkin.gameObject));

		TrophyPanel trophies = Panel<TrophyPanel>(town, "Trophies");
		trophies.myPanel = Obj("List", trophies.gameObject).AddComponent<UIPanel>();
		trophies.panelTrans = trophies.myPanel.transform;
		trophies.panelTrans.localPosition = new Vector3(0, 150, 0);
		for (int i = 0; i < 7; i++) {
			TrophyButt t = trophies.buttons[i] = Obj("Trophy" + i, trophies.myPanel.gameObject).AddComponent<TrophyButt>();
			t.desLabel = Label("Description", t.gameObject);
			t.rewardSprite = Slot(Button("Reward", t.gameObject));
			t.collectButton = Button("Collect", t.gameObject).GetComponent<UISprite>();
			t.collectLabel = Label("Label", t.collectButton.gameObject);
			// Each Collect calls Collect on its own TrophyButt, not on the panel.
			Click(t.collectButton.gameObject, t, "Collect");
		}

		// The guild hides the town's buttons and HUD while it is open: Choose (the hero it opened on) leads back.
		Guild guild = Part<Guild>(town.transform, "GuildPanel", false);
		TownButton(town, "Guild", guild.gameObject);
		p = guild.gameObject;
		guild.dark = Obj("Dark", p).AddComponent<SpriteRenderer>();
		guild.charDes = Label("HeroText", p);
		guild.touch = Obj("Background", p).AddComponent<TouchBackground>();
		guild.guildUI = Obj("GuildUI", p).AddComponent<UISprite>();
		guild.buttonConfirm = Button("Choose", guild.guildUI.gameObject);
		guild.buttonConfirm.AddComponent<GuildConfirm>();
		guild.buttonBuy = Button("Hire", guild.guildUI.gameObject);
		guild.buttonBuy.AddComponent<GuildConfirm>();
		for (int i = 0; i < 3; i++) {
			// GuildHero1 to GuildHero3 hold charIdx 0 to 2 and fill characters in that order.
			StartPortrait s = guild.characters[i] = Button("GuildHero" + (i + 1), p).AddComponent<StartPortrait>();
			s.charIdx = i;
			s.character = Obj("character", s.gameObject).AddComponent<SpriteRenderer>();
			s.rune = Obj("rune", s.gameObject).AddComponent<SpriteRenderer>();
		}
		return gallery;
	}

	/// <summary>A closed panel with the script T (or, for Transform, a bare one) under the town, with its Close, and the town button that opens it.</summary>
	static T Panel<T> (DragoonTown town, string name, string panel = null) where T : Component {
		// With no panel name given, the part is name + "Panel", so "Mail" looks up MailPanel.
		T part = Part<T>(town.transform, panel ?? name + "Panel", false);
		// Close gets the same OpenPanelButton script that the town button uses, but with no panel
		// set.
		Button("Close", part.gameObject, "Close").AddComponent<OpenPanelButton>();
		TownButton(town, name, part.gameObject);
		return part;
	}

	/// <summary>A town button on the HUD's tag: unseen and off until the hero lands (ToggleButtons).</summary>
	static void TownButton (DragoonTown town, string name, GameObject panel) {
		OpenPanelButton open = Button(name, town.tagSprite.gameObject, name).AddComponent<OpenPanelButton>();
		open.panel = panel;
		// With its collider off, the button takes no clicks until something switches the collider
		// back on.
		open.collider.enabled = false;
		// Append builds a new array on every call, so buttons are kept in build order. townButtons
		// must not be null, or Append throws.
		town.townButtons = town.townButtons.Append(open).ToArray();
	}

	/// <summary>The buy (or use) tab's parts; it opens on CONSUM002C.</summary>
	static BuyItemTab ItemTab (BuyItemTab tab, string button) {
		tab.priceLabel = Part<UILabel>(tab.transform, "price");
		tab.itemDescription = Part<UILabel>(tab.transform, "description");
		tab.ownQty = Part<UILabel>(tab.transform, "owned");
		tab.gem = Part<UISprite>(tab.transform, "gemIcon");
		tab.coin = Part<UISprite>(tab.transform, "coinIcon");
		tab.buyButton = Click(Button(button, tab.gameObject), tab, "confirmBuy").GetComponent<Collider>();
		// The label is looked up under the buy button, so the button has to be built first.
		tab.buttonLabel = Part<UILabel>(tab.buyButton.transform, "buttonLabel");
		tab.chosenItem = "CONSUM002C";
		return tab;
	}

	/// <summary>
	/// Two names per pet, with i / 2 padded to two digits and i % 2 + 1 as the suffix: i = 0 gives
	/// P00_1, i = 1 gives P00_2, and i = 29 gives P14_2.
	/// </summary>
	static string PetType (int i) { return "P" + (i / 2).ToString("00") + "_" + (i % 2 + 1); }

	/// <summary>
	/// The slot's background is the object's own UISprite, with an item icon, a tick and a quantity
	/// label under it.
	/// </summary>
	static CheckinButt Slot (GameObject go) {
		CheckinButt slot = go.AddComponent<CheckinButt>();
		slot.mySprite = go.GetComponent<UISprite>();
		slot.itemSprite = Obj("Item", go).AddComponent<UISprite>();
		slot.tick = Obj("Tick", go).AddComponent<UISprite>();
		// Only the tick's sprite is turned off, so its object stays active.
		slot.tick.enabled = false;
		slot.qtyLabel = Label("Qty", go);
		return slot;
	}
}
