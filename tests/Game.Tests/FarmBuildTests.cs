using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

/// <summary>Land and buildings, the warehouse, the workshop, the altar and the home panel, tapped through as a player does.</summary>
public class FarmBuildTests : TestHost {
	/// <summary>Signs Bob in, lets change alter his account on the server, then starts the farm again on it.</summary>
	static void StartFarm (Action<JSONNode> change) {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		change(LocalServer.Account);
		RestartFarm();
		SignInFarm();
	}

	/// <summary>Puts a finished building of type and rank on plot n (1-based).</summary>
	static void Plot (JSONNode account, int n, string type, int rank) {
		account["buildings"][n - 1] = JSONNode.Parse("{\"id\":" + n + ",\"type\":\"" + type + "\",\"rank\":" + rank + ",\"status\":1}");
	}

	static string Coins { get { return GameObject.Find("Coins").GetComponent<UILabel>().text; } }
	static JSONNode Building (int n) { return LocalServer.Account["buildings"][n - 1]; }

	/// <summary>Runs frames until a label shows text (queued messages wait their turn).</summary>
	static void Sees (string text) {
		for (int i = 0; i < 900 && !Program.Labels().Contains(text); i++) EngineHost.Step();
		Assert.Contains(text, Program.Labels());
	}

	static bool Shown (string start) { return Program.Labels().Exists(l => l.StartsWith(start)); }

	[Fact]
	public void LandIsBoughtInTwoStepsAndABuildingRisesOnIt () {
		StartFarm(a => { a["stats"]["coin"].AsInt = 2000; a["stats"]["tutorialStage"].AsInt = 2; });
		Confirm("Plot4");
		Sees("Land bought!");
		Assert.Equal("1,500", Coins);
		Assert.Equal("landEmpt", (string)Building(4)["type"]);

		// The barn asks for level 2; the warehouse does not, and its construction timer runs on the plot.
		Tap("Plot4");
		Tap("BD03");
		Assert.Contains("800", Program.Labels());
		Tap("Buy");
		Sees("Requirements not met");
		Tap("BD02");
		Confirm("Buy");
		Assert.Equal("1,200", Coins);
		Assert.Equal(1200, LocalServer.Stats["coin"].AsInt);
		Assert.True(Shown("00:04:"));

		// Tapping it before its time offers to finish with gems: one per started 10 minutes, taken only when the server
		// has finished it (not while the device is offline).
		Application.internetReachability = NetworkReachability.NotReachable;
		Confirm("Plot4");
		Assert.Equal(10, (int)SaveData.instance.gem);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Confirm("Plot4");
		Sees("Building complete!");
		Assert.Equal(9, LocalServer.Stats["gem"].AsInt);
		Assert.Equal(9, (int)SaveData.instance.gem);
		Assert.Equal("BD02", (string)Building(4)["type"]);
		Assert.True(BuildController.instance.buildings[3].building.enabled);
	}

	[Fact]
	public void ABuildingIsUpgradedFinishesWhenItsTimeIsUpAndIsDemolished () {
		StartFarm(a => { Plot(a, 1, "BD01", 2); Plot(a, 2, "BD03", 1); a["stats"]["playerLvl"].AsInt = 3; a["stats"]["coin"].AsInt = 5000; a["stats"]["tutorialStage"].AsInt = 2; });
		Tap("Plot2");
		Assert.Contains("Barn, rank 1", Program.Labels());
		Assert.Contains("1,600", Program.Labels());
		Assert.Contains("20m 0s", Program.Labels());
		Confirm("Upgrade");
		Assert.Equal("3,400", Coins);
		Assert.Equal(0, Building(2)["status"].AsInt);

		Tap("Plot2");
		Assert.Null(Program.Tappable("Upgrade"));
		Assert.NotNull(Program.Tappable("SpeedUp"));
		Tap("Close");
		LocalServer.ClockOffset = TimeSpan.FromMinutes(21);
		Tap("Plot2");
		Sees("Building complete!");
		Assert.Equal(2, Building(2)["rank"].AsInt);

		Tap("Plot2");
		Confirm("Demolish");
		Assert.Equal("landEmpt", (string)Building(2)["type"]);
		Assert.False(BuildController.instance.buildings[1].building.enabled);
		Tap("Plot2");
		Assert.NotNull(Program.Tappable("Buy"));
	}

	[Fact]
	public void TheHomeShowsTheFarmUpgradesIsCancelledOrSpedUpSharesAndInvites () {
		StartFarm(a => { a["stats"]["playerLvl"].AsInt = 2; a["stats"]["tutorialStage"].AsInt = 2; a["gallery"]["AA02001"].AsInt = 3; });
		SaveData.instance.revenueTotal = 4321;
		Tap("Plot1");
		EngineHost.RunSeconds(0.5f);
		Assert.True(Program.Labels().Exists(l => l.Contains("4,321")));
		Assert.True(Program.Labels().Exists(l => l.Contains("Curly Sheep\n\nStar rank: 2")));
		Assert.NotNull(GameObject.Find("AA02001(Clone)"));
		Assert.Contains("Home, rank 1", Program.Labels());
		Assert.Contains("1,000", Program.Labels());

		Confirm("Upgrade");
		Assert.Equal("4,000", Coins);
		Tap("Plot1");
		Confirm("Cancel");
		Assert.Equal("5,000", Coins);
		Assert.Equal(5000, LocalServer.Stats["coin"].AsInt);
		Assert.Equal(0, Building(1)["upgrade"].AsInt);

		Tap("Plot1");
		Confirm("Upgrade");
		Tap("Plot1");
		Confirm("SpeedUp");
		Sees("Building complete!");
		Assert.Equal(2, Building(1)["rank"].AsInt);
		Assert.Equal(9, LocalServer.Stats["gem"].AsInt);
		Assert.NotNull(Program.Tappable("Plot6"));

		Tap("Plot1");
		Tap("ShareFB");
		Tap("ShareG");
		Assert.Equal(new[] { "fb", "google" }, PlayerProfile.Shared.Select(s => s[0]));
		Assert.Equal("Come and play with me!", PlayerProfile.Shared[0][2]);
		Assert.Contains("4,321", PlayerProfile.Shared[1][2]);
		// Invites find no friends here; the SDK's answer for 25 friends pays 20 of them, 20 a day, a restart or not.
		Tap("Invite");
		Action invited25 = () => {
			typeof(ShepherdProfile).GetMethod("reqCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(BuildController.instance.homePanel.GetComponent<ShepherdProfile>(), new object[] { null, new string[25] });
			EngineHost.RunFrames(2);
		};
		invited25();
		Assert.Equal("6,000", Coins);
		Assert.Equal(6000, LocalServer.Stats["coin"].AsInt);
		RestartFarm();
		SignInFarm();
		Tap("Plot1");
		invited25();
		Sees("FB Bonus Today Quota Reached");
		Assert.Equal(6000, LocalServer.Stats["coin"].AsInt);
	}

	[Fact]
	public void TheWarehouseShowsItsPalletsAndSellsAStack () {
		StartFarm(a => { Plot(a, 2, "BD02", 2); a["items"]["W001E"].AsInt = 150; a["items"]["P101D"].AsInt = 5; a["items"]["P102E"].AsInt = 0; });
		SaveData.instance.currentMission = ShepherdMissionEnum.sellMilk10;
		// Yesterday's 500 coins of revenue, the best day so far, are not today's.
		SaveData.instance.dailyRevenue = SaveData.instance.dailyRevenueHi = 500;
		SaveData.instance.salesDate = PlayerProfile.ServerTime.AddDays(-1).ToString("MM-dd-yyyy");
		Tap("Plot2");
		// Rank 2: stacks of up to 20 on 15 pallets. 150 wool fill the first page; the milk is on the second, and no
		// cheese, as none is owned.
		Warehouse w = Warehouse.instance;
		Assert.All(w.pallet, p => Assert.True(p.itemSprite.enabled));
		Assert.Null(Program.Tappable("Prev"));
		Tap("Next");
		Assert.True(w.pallet[0].itemSprite.enabled);
		Assert.False(w.pallet[1].itemSprite.enabled);
		Assert.True(w.pallet[6].mySprite.enabled && !w.pallet[6].itemSprite.enabled);
		Assert.False(w.pallet[7].mySprite.enabled);

		Tap("Pallet1");
		Assert.Equal("Milk (D)\nQty: 5\nUnit price: 20", UITooltip.shownText);
		Confirm("Sell");
		Sees("Coins earned: 100");
		Assert.Equal("5,100", Coins);
		Assert.Equal(5100, LocalServer.Stats["coin"].AsInt);
		Assert.Equal(new[] { 500, 100 }, new[] { LocalServer.Stats["dailyRevenue"].AsInt, (int)SaveData.instance.dailyRevenue });
		Assert.True(LocalServer.Account["items"]["P101D"] == null);
		Assert.Equal(100, (int)SaveData.instance.revenueTotal);
		Assert.Equal(5, (int)SaveData.instance.missionProgress);
		Assert.False(w.pallet[0].itemSprite.enabled);
	}

	[Fact]
	public void TheWorkshopMakesTenCollectsThemAndMakesAllThatIsLeft () {
		StartFarm(a => { Plot(a, 2, "BD08", 1); Plot(a, 3, "BD02", 1); Plot(a, 4, "BD08", 1); a["items"]["W001E"].AsInt = 12; a["items"]["W001A"].AsInt = 1; });
		Tap("Plot2");
		Assert.Contains("Spinning Mill", Program.Labels());
		Tap("Product1");
		Assert.Contains("Can make: \n  12", Program.Labels());
		Assert.Contains("10m 0s", Program.Labels());
		Confirm("MakeTen");
		Assert.Equal("4,500", Coins);
		Assert.Equal(2, LocalServer.Account["items"]["W001E"].AsInt);
		Assert.True(Shown("Time left: \n 01:39:") || Shown("Time left: \n 01:40:"));
		Assert.Null(Program.Tappable("MakeTen"));

		LocalServer.ClockOffset = TimeSpan.FromMinutes(100);
		Sees("Production complete");
		Tap("Collect");
		Sees("You got: Yarn (E)");
		Assert.Equal(10, PlayerProfile.ItemList["W002E"].AsInt);
		Assert.Equal(10, LocalServer.Account["items"]["W002E"].AsInt);

		Confirm("MakeAll");
		Assert.Equal(2, Building(2)["task"].AsInt);
		Assert.True(PlayerProfile.ItemList["W001E"] == null);
		Assert.Equal("4,400", Coins);

		// An idle workshop after a busy one counts nothing down; a product with no recipe is not made.
		Tap("Close");
		Tap("Plot4");
		EngineHost.RunSeconds(1.1f);
		Assert.DoesNotContain("Production complete", Program.Labels());
		Tap("Product5");
		Tap("MakeOne");
		Assert.Null(GameObject.Find("ConfirmationWindow"));

		// Yarn, W001A and 80 wool: ten stacks on the rank-1 warehouse's ten pallets, so nothing more is made.
		LocalServer.Account["items"]["W001E"].AsInt = 80;
		RestartFarm();
		SignInFarm();
		Tap("Plot4");
		Tap("Product1");
		Tap("MakeOne");
		Sees("The warehouse is full");
		Assert.Null(GameObject.Find("ConfirmationWindow"));
	}

	[Fact]
	public void TheAltarTakesARamOnlyWhenTheSacrificeIsConfirmed () {
		StartFarm(a => {
			Plot(a, 2, "BD11", 1);
			a["pets"][0] = JSONNode.Parse("{\"id\":101,\"type\":\"AA02001\",\"gender\":0,\"status\":1}");
			a["pets"][1] = JSONNode.Parse("{\"id\":102,\"type\":\"AA01001\",\"gender\":0,\"status\":2}");
		});
		Func<string, string> name = id => SaveData.instance.Sheeps.First(s => s.sheepID == id).sheepName;
		string old = name("102");
		Tap("Plot2");
		Assert.Contains("[000000]" + name("101"), Program.Labels());
		Assert.Contains("Curly Sheep", Program.Labels());
		Assert.Equal(2, Altar.instance.ramStars.Count(s => s.enabled));

		Confirm("Sacrifice", false);
		Assert.Equal(2, LocalServer.Account["pets"].Count);
		Confirm("Sacrifice");
		Sees("You got: Wool (B)");
		Assert.Equal(1, LocalServer.Account["pets"].Count);
		Assert.Equal(1, PlayerProfile.ItemList["W001B"].AsInt);
		Assert.Single(SaveData.instance.Sheeps);
		Assert.Contains("[000000]" + old, Program.Labels());
		Assert.Contains("Meadow Sheep (old)", Program.Labels());
		Assert.Null(Program.Tappable("NextRam"));
	}
}
