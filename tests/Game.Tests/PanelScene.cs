using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The town's panels as the scene sets them, beside the start program's town: each opens from a town button of its
/// name (mail fills the town's own mail panel); a button that calls a method does so as NGUI's On Click list does.
/// </summary>
public abstract class PanelScene : TestHost {
	protected UseItemTab useTab;
	protected MailController mailList;
	protected LeaderBoardController ranking;
	protected BugReportController chat;
	protected SysSettingPanel settings;

	/// <summary>Signs a new guest in to the town, adds the panels and closes the mail that pops up.</summary>
	protected void Build () {
		StartShooterInTown();
		Transform town = DragoonTown.instance.transform;

		BuyCoinTab coins = Panel<BuyCoinTab>(town, "CoinShop");
		coins.priceLabel = Part<UILabel>(coins.transform, "price");
		foreach (int cost in new[] { 10, 50 }) Button("Coins" + cost, coins.gameObject).AddComponent<BuyCoinBut>().gemCost = cost;
		Click(Button("BuyCoins", coins.gameObject), coins, "confirmBuy");

		BuyGemTab gems = Panel<BuyGemTab>(town, "GemShop");
		gems.priceLabel = Part<UILabel>(gems.transform, "price");
		gems.sku = "com.dragoon.10";
		Button("Gems300", gems.gameObject).AddComponent<BuyGemBut>().sku = "com.dragoon.300";
		Click(Button("BuyGems", gems.gameObject), gems, "confirmBuy");

		BuyItemTab items = ItemTab(Panel<BuyItemTab>(town, "ItemShop"), "Buy");
		foreach (string item in new[] { "CONSUM002C", "CONSUM002A" }) Button(item, items.gameObject).AddComponent<BuyItemBut>().item = item;

		// The items for the next battle.
		useTab = (UseItemTab)ItemTab(Panel<UseItemTab>(town, "Items"), "Use");
		useTab.chosenItem = "CONSUM008C";
		UseItemBut[] useButtons = new[] { "CONSUM008C", "CONSUM002A", "CONSUM002C" }.Select(item => {
			UseItemBut b = Button(item, useTab.gameObject).AddComponent<UseItemBut>();
			b.item = item;
			b.inUse = Part<UILabel>(b.transform, "inUse");
			return b;
		}).ToArray();
		useTab.CONSUM002A = useButtons[1];
		useTab.CONSUM002C = useButtons[2];

		// The mail list and reader go in the town's mail panel, which may be open already.
		Transform box = Part<Transform>(DragoonTown.instance.mailPanel.transform, "Box", false);
		mailList = Part<MailController>(box, "List");
		mailList.buttons = new MailButton[0];
		mailList.scrollView = Part<UIPanel>(mailList.transform, "Scroll");
		MailPanel reader = Part<MailPanel>(box, "Reader", false);
		mailList.panel = reader.gameObject;
		reader.mailController = mailList;
		reader.mailbodyLabel = Part<UILabel>(reader.transform, "Body");
		reader.attachment = Part<Transform>(reader.transform, "Attachment").gameObject;
		reader.attachmentLabel = Part<UILabel>(reader.attachment.transform, "attachmentLabel");
		reader.collectButton = Click(Button("Collect", reader.attachment), reader, "collectReward").AddComponent<UIButton>();
		reader.collectLabel = Part<UILabel>(reader.collectButton.transform, "collectLabel");
		reader.delButton = Click(Button("Delete", reader.gameObject), reader, "deleteMail");
		reader.urlButton = Button("Link", reader.gameObject).AddComponent<ButtonURL>();
		Click(Button("Back", reader.gameObject), reader, "goBack");
		MailButton mail = Button("MailButton", mailList.scrollView.gameObject).AddComponent<MailButton>();
		mail.subjectLabel = Part<UILabel>(mail.transform, "Subject");
		mail.readLabel = Part<UILabel>(mail.transform, "New");
		mail.readLabel.text = "New";
		mail.mailPanel = reader;
		mailList.buttonTemplate = mail.gameObject;
		box.gameObject.SetActive(true);

		// The ranking: three statistics, three boards (the nearby board pressed whenever it opens), 12 pooled rows.
		ranking = Panel<LeaderBoardController>(town, "Ranking");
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
			keyButtons[i].neigbor = new[] { keyButtons[(i + 1) % 3], keyButtons[(i + 2) % 3] };
			boardButtons[i].neigbor = new[] { boardButtons[(i + 1) % 3], boardButtons[(i + 2) % 3] };
		}
		keyButtons[0].defaultButton = boardButtons[0].defaultButton = true;
		boardButtons[0].gameObject.AddComponent<DefaultButton>();

		chat = Panel<BugReportController>(town, "Support");
		chat.textList = Part<UITextList>(chat.transform, "Chat");
		chat.textList.textLabel = Part<UILabel>(chat.textList.transform, "Text");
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
			s.type = (SocialButton.FbSocialType)i;
		}

		RenamePanel rename = Panel<RenamePanel>(town, "Rename");
		rename.nameInput = Button("NameInput", rename.gameObject).AddComponent<UIInput>();
		rename.nameInput.label = Part<UILabel>(rename.nameInput.transform, "Label");
		Click(Button("RenameOK", rename.gameObject), rename, "Rename");

		settings = Panel<SysSettingPanel>(town, "Settings");
		Transform options = settings.transform;
		settings.soundBar = Part<UISlider>(options, "Sound");
		settings.musicBar = Part<UISlider>(options, "Music");
		settings.senseBar = Part<UISlider>(options, "Sensitivity");
		string[] langs = { "zh-tw", "jp", "en" };
		for (int i = 0; i < 3; i++) {
			LanguageButton l = Button(langs[i], options.gameObject).AddComponent<LanguageButton>();
			l.lang = langs[i];
			settings.langButtons[i] = l.GetComponent<UISprite>();
		}
		Click(Button("Apply", options.gameObject), settings, "applySettings");
		Button("CloudOn", options.gameObject).AddComponent<CloudButton>().on = true;
		Button("NametagOff", options.gameObject).AddComponent<NametagOptionButt>();
		// The battle scene's controller, idle in the scene until a battle starts (the settings panel reads it on closing).
		BattleController.instance = Part<BattleController>(town, "BattleController", false);

		// The welcome mail pops up once the town's buttons have flashed; the player closes it.
		EngineHost.RunSeconds(0.5f);
		Tap("Close");
	}

	/// <summary>The buy (or use) tab's parts; it opens on CONSUM002C.</summary>
	static BuyItemTab ItemTab (BuyItemTab tab, string button) {
		tab.priceLabel = Part<UILabel>(tab.transform, "price");
		tab.itemDescription = Part<UILabel>(tab.transform, "description");
		tab.ownQty = Part<UILabel>(tab.transform, "owned");
		tab.gem = Part<UISprite>(tab.transform, "gemIcon");
		tab.coin = Part<UISprite>(tab.transform, "coinIcon");
		tab.buyButton = Click(Button(button, tab.gameObject), tab, "confirmBuy").GetComponent<Collider>();
		tab.buttonLabel = Part<UILabel>(tab.buyButton.transform, "buttonLabel");
		tab.chosenItem = "CONSUM002C";
		return tab;
	}

	/// <summary>A closed panel with that script under the town, and the town button of that name that opens it.</summary>
	static T Panel<T> (Transform town, string name) where T : Component {
		T panel = Part<T>(town, name + "Panel", false);
		Button(name, town.gameObject).AddComponent<OpenPanelButton>().panel = panel.gameObject;
		return panel;
	}

}
