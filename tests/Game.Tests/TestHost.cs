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
	}

	public void Dispose () {
		if (Debug.exceptions.Count > 0) throw new Exception("A script threw", Debug.exceptions[0]);
	}

	protected static void SetStatic (Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}
}
