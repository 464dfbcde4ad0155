/*
 * Runs the farm game through sign-in, the save store and the local server as a player would. Each
 * test begins with RestartFarm and SignInFarm. Account data is seeded on LocalServer before a
 * restart, so the next sign-in loads it. OnFarm counts as being on the farm only when the 5,000
 * label and Plot1 are both shown. Log reads the farm's event log label.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

/// <summary>The farm's jobs, each driven as the player would through FarmScene and the local server.</summary>
public class FarmTests : TestHost {
	static bool OnFarm { get { return Program.Labels().Contains("5,000") && Program.Tappable("Plot1") != null; } }
	static string Log { get { return GameObject.Find("Log").GetComponent<UILabel>().text; } }

	[Fact]
	public void NewReturningSocialAndOfflineFarmersSignIn () {
		// A guest sign-in with a nick makes a new account. The next plain sign-in reuses the same
		// stored playerID.
		RestartFarm();
		SignInFarm("Guest", "Bob");
		Assert.True(OnFarm);
		string pid = SaveData.instance.playerID;
		Assert.Equal("Bob", (string)LocalServer.Accounts[pid]["nick"]);

		RestartFarm();
		SignInFarm();
		Assert.True(OnFarm);
		Assert.Equal(pid, SaveData.instance.playerID);

		foreach (string social in new[] { "Facebook", "Google" }) {
			RestartFarm();
			SignInFarm(social);
			Assert.True(OnFarm);
			// Each social sign-in makes its own account with a default name of "Farmer" plus its
			// id, and it stores the matching social id.
			Assert.NotEqual(pid, SaveData.instance.playerID);
			Assert.Equal("Farmer" + SaveData.instance.playerID, SaveData.instance.playerName);
			Assert.NotEmpty(social == "Facebook" ? SaveData.instance.fbID : SaveData.instance.googleID);
		}

		RestartFarm();
		// With no internet, sign-in shows the error and never reaches the farm.
		Application.internetReachability = NetworkReachability.NotReachable;
		SignInFarm();
		Assert.Contains("Cannot reach the server", Program.Labels());
		Assert.False(OnFarm);
	}

	[Fact]
	public void SheepSpawnAgeAndTheSpawnerRollsItsEvents () {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		string[] breeds = { "AA01001", "AA02001", "AA05001" };
		for (int i = 0; i < 3; i++)
			LocalServer.Account["pets"][i] = JSONNode.Parse("{\"id\":" + (101 + i) + ",\"type\":\"" + breeds[i] + "\",\"gender\":" + i % 2 + ",\"status\":0}");
		RestartFarm();
		SignInFarm();
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Sheep>().Length);
		Assert.Contains("Welcome back to the farm!", Log);

		// 17 hours on: past 16 growths of AA01001 (ghost), 8 of AA02001 (old), 1 of AA05001 (adult or sick).
		LocalServer.ClockOffset = TimeSpan.FromHours(17);
		LocalServer.Stats["playerLvl"].AsInt = 4;
		LocalServer.Stats["tutorialStage"].AsInt = 21;
		// 17 hours away gives the event roll a 39% chance; this seed makes it come.
		UnityEngine.Random.InitState(3);
		RestartFarm();
		SignInFarm();
		JSONNode pets = LocalServer.Account["pets"];
		Func<int, string> name = i => SaveData.instance.Sheeps.First(s => s.sheepID == (101 + i).ToString()).sheepName;
		// Status 4 marks the ghost, 2 the old sheep and 1 the grown-up one. The third sheep may
		// instead have fallen sick.
		Assert.Equal(4, pets[0]["status"].AsInt);
		Assert.Contains(name(0) + " turned into a ghost.", Log);
		Assert.Equal(2, pets[1]["status"].AsInt);
		Assert.Contains(name(1) + " has grown old.", Log);
		Assert.Contains(name(2) + (pets[2]["status"].AsInt == 1 ? " has grown up." : " fell sick."), Log);
		// The changed sheep now use other prefabs, so those clones can be tapped.
		Assert.NotNull(Program.Tappable("ZZ00994(Clone)"));
		Assert.NotNull(Program.Tappable("ZZ00999(Clone)"));
		Assert.NotNull(Program.Tappable("AA05001(Clone)"));

		// Away for ages with no protecting item: one event, logged; no ghost yet at the roll, so no curse.
		int ev = Array.FindIndex(SaveData.instance.eventOccurred, n => n == 1);
		Assert.Equal(1, SaveData.instance.eventOccurred.Sum());
		Assert.Contains(Text(((FarmEventEnum)ev).ToString()), Log);
		Assert.Equal(0, SaveData.instance.curse);
		Assert.Null(GameObject.Find("devil(Clone)"));
		// Past tutorial stage 11 a mission is drawn and announced before the tip.
		Assert.NotEqual(ShepherdMissionEnum.none, SaveData.instance.currentMission);
		Assert.StartsWith("New mission:", Dialog);
		Tap("close");
		// The two closes dismiss the mission notice and the dialog that follows it, which leaves
		// the tip.
		Tap("close");
		Assert.StartsWith("Tip:", Dialog);
	}

	[Fact]
	public void SaveAndLoadBringTheFarmBackLocallyFromBackupAndFromTheCloud () {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		LocalServer.Account["pets"][0] = JSONNode.Parse("{\"id\":101,\"type\":\"AA01001\",\"gender\":0,\"status\":0}");
		RestartFarm();
		SignInFarm();
		string sheep = SaveData.instance.Sheeps[0].sheepName, pid = SaveData.instance.playerID;
		SystemSettings.SettingData.instance.cloudSave = 1;
		SaveData.instance.revenueTotal = 1234;
		SaveData.instance.AddItem(FarmItem.dog);
		// Two frames let the save finish before the instance is dropped.
		SaveData.save();
		EngineHost.RunFrames(2);

		// Clearing _instance forces load to rebuild the data from what was stored.
		SetStatic(typeof(SaveData), "_instance", null);
		SaveData.load();
		Assert.Equal("Bob", SaveData.instance.playerName);
		Assert.Equal(sheep, (string)SaveData.instance.sheepJSON["101"]["sheepName"]);
		Assert.Equal(1234, (int)SaveData.instance.revenueTotal);
		Assert.True(SaveData.instance.HasItem(FarmItem.dog));

		// Corrupt main data is replaced from the backup: the playerID comes back and "data" is
		// written over.
		PlayerPrefs.SetString("data", "tampered");
		SetStatic(typeof(SaveData), "_instance", null);
		SaveData.load();
		Assert.Equal(pid, SaveData.instance.playerID);
		Assert.NotEqual("tampered", PlayerPrefs.GetString("data"));

		// Cloud save on: the whole farm went up with save() and comes down on another device.
		PlayerPrefs.DeleteKey("data");
		PlayerPrefs.DeleteKey("backup");
		RestartFarm();
		SystemSettings.SettingData.instance.cloudSave = 1;
		SignInFarm("Guest", "Bob");
		Assert.Equal(1234, (int)SaveData.instance.revenueTotal);
		Assert.True(SaveData.instance.HasItem(FarmItem.dog));
		Assert.NotNull(GameObject.Find("dog(Clone)"));
		Assert.Equal(sheep, SaveData.instance.Sheeps[0].sheepName);
	}

	[Fact]
	public void XpRaisesTheLevelAndTheTutorialOnlyMovesForward () {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		// 60 xp is enough to reach level 2, and the label shows both values.
		SaveData.earnXp(60);
		EngineHost.RunFrames(2);
		Assert.Equal(2, (int)SaveData.instance.level);
		Assert.Contains("Level 2  XP 60", Program.Labels());

		SaveData.SetTutorialStage(5);
		// A lower stage is ignored, so both the client and the server keep 5.
		SaveData.SetTutorialStage(3);
		EngineHost.RunFrames(2);
		Assert.Equal(5, SaveData.instance.tutorialStage);
		Assert.Equal(5, LocalServer.Stats["tutorialStage"].AsInt);
	}
}
