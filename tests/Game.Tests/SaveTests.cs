/*
 * Exercises local persistence: the encrypted key-value log, the cloud copy of the save kept on
 * LocalServer, and the encrypted device save with its backup, plus two Spine timelines. Each test
 * clears the static _instance through SetStatic, so the next access to DragoonSave loads from
 * storage instead of reusing the object already in memory.
 */
using GameSecurity;
using SimpleJSON;
using Spine;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class SaveTests : TestHost {
	[Fact]
	public void GameLogAppendsReadsClearsAndDropsACorruptEntry () {
		GameLog.AddLog("log", "a");
		GameLog.AddLog("log", "b");
		// Entries under one key come back joined by a pipe, in the order they were added.
		Assert.Equal("a|b", GameLog.GetLog("log"));
		GameLog.ClearLog("log");
		Assert.Null(GameLog.GetLog("log"));
		// A raw value that does not decrypt reads as null and is deleted, as the next two asserts
		// check.
		PlayerPrefs.SetString("log", "not a cipher");
		Assert.Null(GameLog.GetLog("log"));
		Assert.False(PlayerPrefs.HasKey("log"));
	}

	[Fact]
	public void SpineTimelinesInterpolateRotationAndScale () {
		Skeleton skeleton = new Skeleton();
		skeleton.bones.Add(new Bone(new BoneData { rotation = 10 }));
		RotateTimeline rotate = new RotateTimeline(2);
		rotate.SetFrame(0, 0, 0);
		rotate.SetFrame(1, 1, 90);
		// Halfway between the frames at 0 and 90 gives 45, which is added to the bone's setup
		// rotation of 10 to make 55.
		rotate.Apply(skeleton, 0, 0.5f, null, 1);
		Assert.Equal(55, skeleton.bones[0].rotation, 3);
		ScaleTimeline scale = new ScaleTimeline(2);
		scale.SetFrame(0, 0, 1, 1);
		scale.SetFrame(1, 2, 3, 2);
		// Time 1.5 is three quarters of the way from frame 0 to frame 2, so x goes from 1 toward 3
		// and gives 2.5, and y goes from 1 toward 2 and gives 1.75.
		scale.Apply(skeleton, 0, 1.5f, null, 1);
		Assert.Equal(2.5f, skeleton.bones[0].scaleX, 3);
		Assert.Equal(1.75f, skeleton.bones[0].scaleY, 3);
	}

	[Fact]
	public void TheShootersSaveGoesToTheServerAndSignInLoadsItBackOnlyWhileTheCloudSaveIsOn () {
		// The server's copy gets another language than the device's own save; then the game starts again and signs in.
		void RestartWithCloudLanguage (string lang) {
			// Only the lang field of the server's save is rewritten, so the cloud copy differs
			// from the device's save in language alone.
			LocalServer.Player["save"] = System.Text.RegularExpressions.Regex.Replace(LocalServer.Player["save"], "\"lang\":\"[a-z-]+\"", "\"lang\":\"" + lang + "\"");
			SetStatic(typeof(DragoonSave), "_instance", null);
			SystemSettings.SettingData.instance = new SystemSettings.SettingData();
			SignInShooterAgain();
			Tap("Close");
		}
		StartShooterInTown();
		Tap("Settings");
		Tap("CloudOn");
		Tap("Apply");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(1, JSONNode.Parse(LocalServer.Player["save"])["cloudSave"].AsInt);
		RestartWithCloudLanguage("jp");
		Assert.Equal("購入", Text("buy"));
		Tap("Settings");
		Tap("en");
		Tap("CloudOff");
		Tap("Apply");
		EngineHost.RunSeconds(0.1f);
		RestartWithCloudLanguage("zh-tw");
		Assert.Equal("Buy", Text("buy"));
	}

	[Fact]
	public void DragoonSaveLoadsBackAndATamperedSaveFallsBackToTheBackup () {
		DragoonSave.instance.playerID = "p1";
		DragoonSave.instance.playerName = "Rin";
		DragoonSave.instance.selectedChar = 2;
		SystemSettings.SettingData.instance.language = "jp";
		DragoonSave.save();
		SetStatic(typeof(DragoonSave), "_instance", null);
		DragoonSave.load();
		Assert.Equal("Rin", DragoonSave.instance.playerName);
		Assert.Equal(2, (int)DragoonSave.instance.selectedChar);

		JSONNode data = JSONNode.Parse(StringCipher.Decrypt(PlayerPrefs.GetString("data")));
		data["playerName"] = "Cheat";
		data["coin"].AsInt = 99999;
		// The edited save is encrypted again with the same cipher, so the load below turns it down
		// for its content and takes the name, ID and language back from the backup.
		PlayerPrefs.SetString("data", StringCipher.Encrypt(data.ToString()));
		SetStatic(typeof(DragoonSave), "_instance", null);
		SystemSettings.SettingData.instance.language = "en";
		DragoonSave.load();
		Assert.Equal("Rin", DragoonSave.instance.playerName);
		Assert.Equal("p1", DragoonSave.instance.playerID);
		Assert.Equal("jp", SystemSettings.SettingData.instance.language);
	}
}
