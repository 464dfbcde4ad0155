using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the engine, PlayerPrefs, the settings, the save singletons and the local server before each test, and fails
/// the test afterwards if a script threw.
/// </summary>
public abstract class TestHost : IDisposable {
	protected TestHost () {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset();
		LocalServer.Reset();
		SystemSettings.SettingData.instance = new SystemSettings.SettingData();
		SetStatic(typeof(DragoonSave), "_instance", null);
		SetStatic(typeof(SaveData), "_instance", null);
		// Statics the scripts never clear: one test's play would leak into the next (the start screen's portraits to
		// an old Guild, a battle's spawner to its pool, a warehouse's size).
		Guild.Ready = false;
		SetStatic(typeof(BattleController), "spawned", false);
		Warehouse.sizeChecked = false;
		TextLocalization.Language.setLanguage("");
	}

	public void Dispose () {
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
		if (Debug.exceptions.Count > 0) throw new Exception("A script threw", Debug.exceptions[0]);
	}

	protected static void SetStatic (Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}

	/// <summary>Taps the active object with an enabled collider of that name, then lets a frame pass, as `tap NAME` does.</summary>
	protected static void Tap (string name) {
		Assert.True(Program.Tap(name), "nothing to tap called " + name);
	}

	protected static string Text (string key) { return TextLocalization.Language.text(key); }
	/// <summary>The text of the message window (DialogWindow) on top.</summary>
	protected static string Dialog { get { return GameObject.Find("DialogWindow").GetComponent<UILabel>().text; } }

	/// <summary>Taps the button, then the confirmation's "yes" (or "no"), and lets the server answer.</summary>
	protected static void Confirm (string button, bool yes = true) {
		Tap(button);
		Tap(yes ? "yes" : "no");
		EngineHost.RunSeconds(0.1f);
	}

	/// <summary>
	/// Builds the shooter's scene 0 and signs a new guest in through the register screen with hero 0..2 (a tap on its
	/// portrait); returns in the town with the HUD up, the hero landed and the welcome mail that pops up closed.
	/// </summary>
	protected static void StartShooterInTown (int hero = 0) {
		ShooterScene.Build();
		EngineHost.RunSeconds(2);
		Tap("Guest");
		EngineHost.RunSeconds(1.5f);
		if (hero > 0) {
			Tap("Hero" + (hero + 1));
			EngineHost.RunSeconds(1);
		}
		Tap("Confirm");
		EngineHost.RunSeconds(5.5f);
		Tap("Close");
	}

	/// <summary>Starts the shooter's scene 0 again and signs in with the button; a known player is back in the town.</summary>
	protected static void SignInShooterAgain (string button = "Guest") {
		Application.LoadLevel(0);
		EngineHost.RunSeconds(2);
		Tap(button);
		EngineHost.RunSeconds(6);
	}

	protected static DragoonTown Town { get { return DragoonTown.instance; } }
	/// <summary>The town's first part with the script T, open or not.</summary>
	protected static T Get<T> () where T : Component { return Town.gameObject.GetComponentsInChildren<T>(true)[0]; }

	/// <summary>
	/// Starts the farm again on this device: the scene is made anew, SaveData and the warehouse's size start empty;
	/// PlayerPrefs and the server stay.
	/// </summary>
	protected static void RestartFarm () {
		EngineHost.Reset();
		SetStatic(typeof(SaveData), "_instance", null);
		Warehouse.sizeChecked = false;
		FarmScene.Build();
		EngineHost.RunSeconds(0.5f);
	}

	/// <summary>Signs a farmer in with the button; one without a saved name registers name first.</summary>
	protected static void SignInFarm (string button = "Guest", string name = null) {
		Tap(button);
		if (name != null) {
			Program.Tappable("NameInput").GetComponent<UIInput>().value = name;
			Tap("OK");
		}
		EngineHost.RunSeconds(2);
	}
}
