/*
 * Drives the shooter town's panels, such as the shops, mail, ranking, support, profile, rename and
 * settings, by tapping and confirming. Each check covers both the labels on screen and the local
 * server's stored account, so a change must reach both. Shown and Row read labels by object name
 * from the live UI, so they see only what a panel has built at that moment. The account starts
 * with 1,000 coins and 10 gems.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using SimpleJSON;
using SystemSettings;
using UnityEngine;
using Xunit;
using ZalladexIAP;
using ZallaDexLogin;

public class PanelTests : TestHost {
	[Fact]
	public void GemsBuyCoinsAtTheServersRate () {
		StartShooterInTown();
		Tap("CoinShop");
		Tap("Coins50");
		// This first purchase changes neither balance and leaves no loading label behind.
		Confirm("BuyCoins");
		Assert.Equal(new[] { "1,000", "10" }, new[] { Town.coinLabel.text, Town.gemLabel.text });
		Assert.DoesNotContain("Loading...", Program.Labels());
		Tap("Coins10");
		Confirm("BuyCoins");
		// The second pack spends all 10 gems for 1,000 coins, and the server's coin stat becomes
		// 2000.
		Assert.Equal(new[] { "2,000", "0", "2000" }, new string[] { Town.coinLabel.text, Town.gemLabel.text, LocalServer.Stats["coin"] });
	}

	[Fact]
	public void AGemPackIsGrantedOnlyWhenTheStoreReportsItPaid () {
		StartShooterInTown();
		Tap("GemShop");
		Assert.Contains("$0.99", Program.Labels());
		Tap("Gems300");
		Assert.Contains("$19.99", Program.Labels());
		Tap("BuyGems");
		EngineHost.RunSeconds(0.1f);
		// Without a paid result from the store, the gems stay at 10. After AllowNextPurchase the
		// pack adds 330.
		Assert.Equal("10", Town.gemLabel.text);
		IapController.AllowNextPurchase();
		Tap("BuyGems");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("340", Town.gemLabel.text);
		Assert.Contains("Preparing to Purchase", Program.Labels());
	}

	[Fact]
	public void TheItemShopSellsAtTheServersPricesAndTurnsItsButtonOffWhenThePlayerRunsShort () {
		StartShooterInTown();
		Tap("ItemShop");
		Assert.Equal(new[] { "600", "0", "Buy" }, new[] { "price", "owned", "buttonLabel" }.Select(Shown));
		Confirm("Buy");
		// The purchase spends 600 of 1,000 coins. The 400 left is less than the price, so the
		// button turns to "Low coins" and can't be tapped.
		Assert.Equal(new[] { "600", "1", "Low coins" }, new[] { "price", "owned", "buttonLabel" }.Select(Shown));
		Assert.Null(Program.Tappable("Buy"));
		Assert.Equal("400", Town.coinLabel.text);
		Assert.Equal(new[] { "400", "1" }, new string[] { LocalServer.Stats["coin"], LocalServer.Player["items"]["CONSUM002C"] });
		Tap("CONSUM002A");
		Assert.Equal(new[] { "8", "Buy" }, new[] { "price", "buttonLabel" }.Select(Shown));
		Assert.NotNull(Program.Tappable("Buy"));
	}

	static string Shown (string label) {
		// This returns the first label with that name. First throws if none is shown.
		return Object.FindObjectsOfType<UILabel>().First(l => l.name == label).text;
	}

	[Fact]
	public void TheEnergyRefillIsUsedOnTheServerAndTheCoinDoublersExcludeEachOther () {
		StartShooterInTown();
		foreach (string item in new[] { "CONSUM008C", "CONSUM002A", "CONSUM002C" }) LocalServer.Player["items"][item].AsInt = 1;
		// Spending 3 energy leaves 2 of 5, so the refill has something to restore.
		LocalServer.UseEnergy(3);
		// The account as the next sign-in loads it.
		LocalServer.Fetch();
		// The client is brought in line with the server's stats before the battle panel reads
		// them.
		DragoonSave.UpdateStats(PlayerProfile.playerStats);
		Tap("Battle");
		Tap("CONSUM008C");
		Confirm("Use");
		Assert.Equal("5 / 5", Town.ergLabel.text);
		Assert.Equal(new[] { "5", "0" }, new string[] { LocalServer.Stats["erg1"], LocalServer.Player["items"]["CONSUM008C"] });
		// The refill was the only one, so its entry shows "None left" and loses its Use button.
		Assert.Contains("None left", Program.Labels());
		Assert.Null(Program.Tappable("Use"));
		Tap("CONSUM002A");
		Confirm("Use");
		Tap("CONSUM002C");
		Confirm("Use");
		UseItemTab useTab = UseItemTab.instance;
		// Choosing CONSUM002C after CONSUM002A replaces it, so only one doubler is ever in the
		// list.
		Assert.Equal(new[] { "CONSUM002C" }, useTab.items);
		Assert.Equal(new[] { false, true }, new[] { useTab.CONSUM002A.inUse.enabled, useTab.CONSUM002C.inUse.enabled });
	}

	[Fact]
	public void MailIsReadItsGemsCollectedAndDeletingTheLastOneLeavesTheEmptyList () {
		StartShooterInTown();
		Tap("Mail");
		MailController mailList = Get<MailController>();
		Assert.Equal("Welcome", Shown("Subject"));
		Assert.True(mailList.buttonTemplate.GetComponent<MailButton>().readLabel.enabled);
		Tap("MailButton");
		EngineHost.RunSeconds(0.1f);
		string date = LocalServer.Player["mail"][0]["date"];
		// Only the first 10 characters of the stored date are shown.
		Assert.Equal("From: Dragoon\nSubject: Welcome\nDate: " + date.Substring(0, 10) + "\n\nHere are some gems to start.", Shown("Body"));
		Assert.Equal("Attachment:\ngems 10", Shown("attachmentLabel"));
		Assert.True(LocalServer.Player["mail"][0]["isRead"].AsBool);
		Tap("Collect");
		EngineHost.RunSeconds(0.1f);
		// Collecting the 10-gem attachment takes gems from 10 to 20 on both sides.
		Assert.Equal(new[] { "20", "Collected", "20" }, new string[] { Town.gemLabel.text, Shown("collectLabel"), LocalServer.Stats["gem"] });
		Assert.Null(Program.Tappable("Collect"));
		Tap("Back");
		Assert.False(mailList.buttonTemplate.GetComponent<MailButton>().readLabel.enabled);
		Tap("MailButton");
		Confirm("Delete");
		Assert.Empty(PlayerProfile.Mail);
		Assert.Equal(0, LocalServer.Player["mail"].Count);
		// Deleting the last mail hides the reading panel and shows the empty list.
		Assert.Equal(new[] { false, true }, new[] { mailList.panel.activeSelf, mailList.scrollView.gameObject.activeSelf });
		Assert.Null(Program.Tappable("MailButton"));

		// Two mails come and are listed, then go elsewhere: the list opened again holds none of them.
		for (int i = 7; i < 9; i++) LocalServer.Player["mail"].Add(JSONNode.Parse("{\"mid\": " + i + ", \"subject\": \"News\", \"date\": \"2030-01-01\"}"));
		LocalServer.Fetch();
		Tap("Mail");
		Assert.NotNull(Program.Tappable("MailButton(Clone)"));
		LocalServer.Player["mail"] = new JSONArray();
		LocalServer.Fetch();
		Tap("Mail");
		// Reopening rebuilds the list from the fetched data, so the removed mails leave no
		// buttons.
		Assert.Null(Program.Tappable("MailButton(Clone)"));
		Assert.DoesNotContain("News", Program.Labels());
	}

	[Fact]
	public void TheRankingListsTheServersAccountsByEachStatAndItsRowsScroll () {
		StartShooterInTown();
		for (int i = 1; i <= 12; i++)
			LocalServer.Accounts["9" + i] = JSONNode.Parse("{\"pid\": \"9" + i + "\", \"nick\": \"Rival" + i + "\", \"stats\": {\"playerLvl\": " + (i + 1) + ", \"score\": " + i * 100 + ", \"distance\": " + i * 10 + "}}");
		Town.GetLeaderboard();
		EngineHost.RunSeconds(0.1f);
		Tap("Ranking");
		LeaderBoardController ranking = Get<LeaderBoardController>();
		Assert.Equal(new[] { "Level ranking", "No.13", "Lv1" }, new[] { ranking.boardName.text, ranking.myRank.text, ranking.myScore.text });
		// The nearby board shows ranks 8 to 13 around the player. Rival5, at level 6, ranks 8th.
		Assert.Equal(new[] { "[000000]No.8[-]", "[000000]Rival5[-]", "[000000]6[-]" }, Row(0));
		Assert.Equal(new[] { "[FF0000]No.13[-]", "[FF0000]" + DragoonSave.instance.playerName + "[-]", "[FF0000]1[-]" }, Row(5));
		// Only six ranks exist around the player, so row 6 is off.
		Assert.False(ranking.rows[6].gameObject.activeSelf);

		Tap("top");
		// On the top board, Rival12 leads, with level 13.
		Assert.Equal("[000000]Rival12[-]", Row(0)[1]);
		// The player drags the list up by 75.
		ranking.panelTrans.localPosition += new Vector3(0, 75, 0);
		EngineHost.Step();
		// The 75-unit drag scrolls the board by one rank, so the first row now shows No.2.
		Assert.Equal("[000000]No.2[-]", Row(0)[0]);
		Assert.False(ranking.rows[9].gameObject.activeSelf);
		Tap("score");
		Assert.Equal(new[] { "Score ranking", "[000000]1200[-]" }, new[] { ranking.boardName.text, Row(0)[2] });
		Tap("friend");
		// The friend board holds only the player, so its first row is the player's and row 1 is
		// off.
		Assert.Equal("[FF0000]No.13[-]", Row(0)[0]);
		Assert.False(ranking.rows[1].gameObject.activeSelf);

		// Opened again, its default button presses the nearby board.
		Tap("Ranking");
		Assert.Equal("[000000]No.8[-]", Row(0)[0]);
		Assert.Equal(Color.white, Program.Tappable("friend").GetComponent<UISprite>().color);
	}

	static string[] Row (int i) {
		LeaderBoardRow row = Get<LeaderBoardController>().rows[i];
		return new[] { row.rank.text, row.playerName.text, row.score.text };
	}

	[Fact]
	public void TheSupportChatKeepsTheThreadOnTheServer () {
		StartShooterInTown();
		Tap("Support");
		EngineHost.RunSeconds(0.1f);
		UIInput input = Program.Tappable("ChatInput").GetComponent<UIInput>();
		// Typed markup is stripped from the stored line.
		Program.Run("type", "ChatInput", "[b]My", "ship", "is", "stuck[/b]");
		EngineHost.RunSeconds(0.1f);
		string line = DragoonSave.instance.playerName + ": My ship is stuck";
		UITextList chat = Get<BugReportController>().textList;
		Assert.Equal(new[] { "[FF0000]Tell us about any problem[-][000000]", line, "[FF0000]Thanks, we will reply soon[-]" }, chat.paragraphs);
		Assert.Equal("", input.value);
		Tap("Support");
		EngineHost.RunSeconds(0.1f);
		// Reopening loads the thread from the server. The reply is not part of it, and the typed
		// line is.
		Assert.Equal(new[] { "[FF0000]Tell us about any problem[-][000000]", line }, chat.paragraphs);
	}

	[Fact]
	public void TheProfileShowsTheStatsAndItsSharesAreKeptNotSent () {
		StartShooterInTown();
		Tap("Profile");
		Assert.Equal("Name: \n   " + DragoonSave.instance.playerName + "\nLevel\n   1\nXP\n   0/100\nTop score\n   0\nTop distance\n   0 M\n", Shown("Stats"));
		Tap("ShareFB");
		Tap("ShareGoogle");
		Tap("Invite");
		EngineHost.RunSeconds(0.1f);
		// Invite adds no share, and each share is kept with its kind first.
		Assert.Equal(new[] { "fb", "google" }, PlayerProfile.Shared.Select(s => s[0]));
		Assert.Equal("Level1,Top score0,Top distance0", PlayerProfile.Shared[0][4]);
	}

	[Fact]
	public void RenamingKeepsTheNickTheServerAccepts () {
		StartShooterInTown();
		Tap("Rename");
		UIInput input = Program.Tappable("NameInput").GetComponent<UIInput>();
		Assert.Equal(DragoonSave.instance.playerName, input.value);
		// Surrounding spaces are trimmed before the name is sent.
		input.value = "  Rin ";
		Confirm("RenameOK");
		Assert.Equal(new[] { "Rin", "Rin" }, new[] { DragoonSave.instance.playerName, (string)LocalServer.Player["nick"] });
		Assert.Null(Program.Tappable("RenameOK"));
		SetStatic(typeof(DragoonSave), "_instance", null);
		DragoonSave.load();
		Assert.Equal("Rin", DragoonSave.instance.playerName);
	}

	[Fact]
	public void SettingsApplyAndSaveVolumesSensitivityAndLanguageAndTheCloudAndNametagButtonsSetTheirOptions () {
		StartShooterInTown();
		Tap("Settings");
		SysSettingPanel settings = Get<SysSettingPanel>();
		// The player drags the sliders (200 px end to end) from 1, 1 and 0.5.
		UICamera.Swipe(Program.Tappable("Sound"), new Vector2(-150, 0));
		UICamera.Swipe(Program.Tappable("Music"), new Vector2(-100, 0));
		UICamera.Swipe(Program.Tappable("Sensitivity"), new Vector2(50, 0));
		Tap("jp");
		Tap("CloudOn");
		Tap("NametagOff");
		// The cloud and nametag buttons set their options at once, before Apply.
		Assert.Equal(new[] { 1, 0 }, new[] { SettingData.instance.cloudSave, SettingData.instance.nametag });
		Tap("Apply");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(new[] { 0.25f, 0.5f }, new[] { MasterAudio.MasterVolumeLevel, MasterAudio.PlaylistMasterVolume });
		// After Apply the language switch affects the texts right away and is sent to the server.
		Assert.Equal("ドラグーンへようこそ！", Text("serverNews"));
		Assert.NotEqual("Buy", Text("buy"));
		Assert.Equal("jp", (string)LocalServer.Player["lang"]);
		Assert.Null(Program.Tappable("Apply"));
		// A fresh SettingData, then load, proves that every value came from storage.
		SettingData.instance = new SettingData();
		DragoonSave.load();
		Assert.Equal(new object[] { 0.25f, 0.5f, 0.75f, "jp" }, new object[] { SettingData.instance.sfxVolume, SettingData.instance.musicVolume, SettingData.instance.sensitivity, SettingData.instance.language });
		Assert.Equal(new[] { 1, 0 }, new[] { SettingData.instance.cloudSave, SettingData.instance.nametag });
	}
}
