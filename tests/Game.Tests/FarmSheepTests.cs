using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

/// <summary>The farm's sheep jobs (shop, selling, feed, missions, gallery, dragging), each driven as the player would.</summary>
public class FarmSheepTests : TestHost {
	/// <summary>
	/// Signs Bob in on a fresh farm; with a setup of his account or pets ("AA02001:1" = breed:status, ids 101...), makes
	/// those changes on the server and starts the farm again.
	/// </summary>
	static void Start (Action<JSONNode> setup = null, params string[] pets) {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		if (setup == null && pets.Length == 0) return;
		for (int i = 0; i < pets.Length; i++) {
			string[] p = pets[i].Split(':');
			LocalServer.Account["pets"][i] = JSONNode.Parse("{\"id\":" + (101 + i) + ",\"type\":\"" + p[0] + "\",\"gender\":0,\"status\":" + p[1] + "}");
		}
		if (setup != null) setup(LocalServer.Account);
		RestartFarm();
		SignInFarm();
	}

	/// <summary>Taps the sheep in the field: the observe panel opens on it, and its Sell button sells it.</summary>
	static void Sell (Sheep sheep) {
		Assert.True(UICamera.Tap(sheep.gameObject));
		EngineHost.Step();
		Confirm("Sell");
	}

	static JSONNode Stats { get { return LocalServer.Stats; } }

	[Fact]
	public void BuyingASheepUsesATicketFirstAndOpensTheNewborn () {
		UnityEngine.Random.InitState(4);
		Start(a => { a["stats"]["tickC"].AsInt = 1; a["stats"]["coin"].AsInt = 1000; });
		Tap("Shop");
		Assert.Contains("Coin egg tickets：1", Program.Labels());
		Confirm("Buy400");
		Sheep lamb = SaveData.instance.Sheeps.Single();
		Assert.Same(lamb, ObservePanel.subject);
		Assert.Contains(lamb.sheepName + "\n" + Text(lamb.breedName), Program.Labels());
		Assert.NotNull(Program.Tappable("ZZ00001(Clone)"));
		Assert.Contains((string)LocalServer.Account["pets"][0]["type"], new[] { "AA01001", "AA02001" });
		Assert.Equal(new[] { 0, 1000, 0, 1 }, new[] { Stats["tickC"].AsInt, Stats["coin"].AsInt, (int)SaveData.instance.ticketC, SaveData.instance.tutorialStage });

		Tap("Shop");
		Assert.Contains("Buy", Program.Labels());
		Tap("Buy1200");
		EngineHost.RunSeconds(0.5f);
		Assert.Contains("Not enough coins", Program.Labels());
		Assert.Null(GameObject.Find("ConfirmationWindow"));
		Confirm("BuyGem");
		Assert.Equal(2, SaveData.instance.Sheeps.Count);
		Assert.Equal(new[] { 0, 0 }, new[] { Stats["gem"].AsInt, (int)SaveData.instance.gem });

		// The next start after the first lamb has grown up moves the tutorial on to its sale.
		LocalServer.ClockOffset = TimeSpan.FromMinutes(121);
		RestartFarm();
		SignInFarm();
		Assert.Equal(new[] { 2, 2 }, new[] { SaveData.instance.tutorialStage, Stats["tutorialStage"].AsInt });
	}

	[Fact]
	public void SellingAnAdultPaysItsPriceHalvedUnderACurse () {
		Start(null, "AA02001:1", "AA02001:1");
		// The save holds yesterday's 500 coins, the best day so far; today's revenue starts anew.
		SaveData.instance.dailyRevenue = SaveData.instance.dailyRevenueHi = 500;
		SaveData.instance.salesDate = PlayerProfile.ServerTime.AddDays(-1).ToString("MM-dd-yyyy");
		for (int i = 0; i < 2; i++) {
			SaveData.instance.curse = i;
			Sell(SaveData.instance.Sheeps[0]);
			Assert.Contains(i == 0 ? "900" : "450", Program.Labels());
		}
		Assert.Empty(SaveData.instance.Sheeps);
		Assert.Null(GameObject.Find("AA02001(Clone)"));
		Assert.Equal(0, LocalServer.Account["pets"].Count);
		Assert.Equal(2, LocalServer.Account["gallery"]["AA02001"].AsInt);
		Assert.Equal(new[] { 6350, 6350, 10, 2, 1, 1350, 1350 }, new[] { Stats["coin"].AsInt, (int)SaveData.instance.coin, Stats["xp"].AsInt,
			Stats["sheepSold"].AsInt, Stats["sheepUnlocked"].AsInt, Stats["dailyRevenue"].AsInt, (int)SaveData.instance.dailyRevenue });
	}

	[Fact]
	public void BuyingFeedDropsItOnTheFieldForItsPrice () {
		Start();
		Tap("Feed3");
		Assert.Contains("Buy this?\n50 coins", Program.Labels());
		Tap("yes");
		EngineHost.RunFrames(2);
		Assert.Equal(3, Program.Tappable("F003(Clone)").GetComponent<Feed>().id);
		Assert.Contains("4,950", Program.Labels());
		Assert.Equal(4950, Stats["coin"].AsInt);
	}

	[Fact]
	public void AMissionCountsCoinsPaysTheCompletedMissionsRewardAndTutorialsReplay () {
		// Fixed draws: the mission after coin1k is another one, whose reward differs.
		UnityEngine.Random.InitState(3);
		Start(a => a["stats"]["tutorialStage"].AsInt = 12, "AA03001:1");
		SaveData.instance.currentMission = ShepherdMissionEnum.coin1k; // as if Generate had drawn it
		Tap("Missions");
		Assert.Contains("[000000]【Coin mission】\nEarn 1,000 coins\n(0/1,000)", Program.Labels());
		Sell(SaveData.instance.Sheeps[0]);
		while (Dialog != "Mission complete!") Tap("close");
		Tap("close");
		EngineHost.RunFrames(3);
		Assert.Equal("Reward: 10 XP and 50 coins", Dialog);
		Assert.Equal(new[] { 5000 + 1500 + 50, 8 + 10 }, new[] { Stats["coin"].AsInt, Stats["xp"].AsInt });
		Tap("Missions");
		Assert.EndsWith("\n(0/" + ShepherdMission.ProgressTotal + ")", GameObject.Find("MissionText").GetComponent<UILabel>().text);

		EngineHost.RunFrames(1);
		Tap("Replay1");
		Tap("yes");
		while (Dialog != "Welcome to your farm, shepherd!") Tap("close");
		SaveData.instance.currentMission = ShepherdMissionEnum.sellYarn5;
		Tap("QuestLog");
		Tap("yes");
		while (Dialog != "New mission: Product mission") Tap("close");
	}

	[Fact]
	public void TheGalleryShowsEachStarsBreedsInColourOnceSoldAndTheShopARandomSheep () {
		Start(a => a["gallery"]["AA01001"].AsInt = 3);
		Tap("Gallery");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Color.white, GameObject.Find("AA01001(Clone)").GetComponent<SpriteRenderer>().color);
		Assert.Null(Program.Tappable("Slot2"));
		Tap("Slot1");
		Assert.Equal("Meadow Sheep\nSold: 3", UITooltip.shownText);
		Tap("Star2");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Color.black, GameObject.Find("AA02001(Clone)").GetComponent<SpriteRenderer>().color);
		Assert.Null(GameObject.Find("AA01001(Clone)"));
		Tap("Slot1");
		Assert.Null(UITooltip.shownText);

		Tap("Shop");
		Transform showcase = GameObject.Find("Showcase").transform;
		Assert.EndsWith("(Clone)", showcase.GetChild(0).name);
		Tap("Close");
		EngineHost.RunFrames(1);
		Assert.Equal(0, showcase.childCount);
	}

	[Fact]
	public void DraggingASheepOrFeedMovesItTowardTheFinger () {
		Start(null, "AA01001:1");
		Confirm("Feed1");
		foreach (string name in new[] { "AA01001(Clone)", "F001(Clone)" }) {
			// Under the finger, which a swipe puts down at the screen's centre, then 300 px (4.2 units) to the right.
			GameObject go = Program.Tappable(name);
			go.transform.position = Vector3.zero;
			Assert.True(UICamera.Swipe(go, new Vector2(300, 0)));
			Assert.InRange(go.transform.position.x, 0.2f, 4.2f);
		}
		Assert.Equal(0, GameObject.Find("F001(Clone)").GetComponent<SpriteRenderer>().sortingLayerID);
	}
}
