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
		TextLocalization.Language.setLanguage("");
	}

	public void Dispose () {
		if (Debug.exceptions.Count > 0) throw new Exception("A script threw", Debug.exceptions[0]);
	}

	protected static void SetStatic (Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}

	/// <summary>Taps the active object with an enabled collider of that name, as the start program's `tap NAME` does.</summary>
	protected static void Tap (string name) {
		GameObject go = Program.Tappable(name);
		Assert.True(go != null && UICamera.Tap(go), "nothing to tap called " + name);
	}

	/// <summary>
	/// Builds the shooter's scene 0 and signs a new guest in through the register screen with hero 0..2 (a tap on its
	/// portrait); returns in the town with the HUD up and the hero landed.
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
		EngineHost.RunSeconds(5);
	}
}
