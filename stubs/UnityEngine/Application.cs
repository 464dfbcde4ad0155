// Stand-in for UnityEngine's Application, PlayerPrefs, Time, Screen, Debug and Input: settings and state the host controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class Application {
		public static SystemLanguage systemLanguage;
		public static NetworkReachability internetReachability;
		public static int targetFrameRate;
		// OpenURL only records the address.
		public static readonly List<string> openedURLs = new List<string>();
		static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");

		static Application() { ResetSettings(); }
		internal static void ResetSettings() {
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			openedURLs.Clear();
		}

		public static string persistentDataPath {
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; PlayerPrefs.values = null; }
		}

		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void Quit() { EngineHost.QuitRequested = true; }

		// At the end of the frame, objects not kept by DontDestroyOnLoad are destroyed and the scene's builder runs.
		public static void LoadLevel(int index) { EngineHost.pendingLevel = index; }

		public static AsyncOperation LoadLevelAdditiveAsync(int index) {
			AsyncOperation op = new AsyncOperation();
			EngineHost.Schedule(() => { op.isDone = true; EngineHost.BuildScene(index); });
			return op;
		}
	}

	// Kept in persistentDataPath/PlayerPrefs.json, written on every change.
	public static class PlayerPrefs {
		internal static Dictionary<string, object> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

		static void Load() {
			values = new Dictionary<string, object>();
			if (!System.IO.File.Exists(File)) return;
			using JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(File));
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
		}
		static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values)); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
	}

	public static class Time {
		internal static double now;
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
		public static float time { get { return (float)now; } }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	// Logs go to standard error, so that the host's own output stays readable.
	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { exceptions.Add(e); Console.Error.WriteLine("Exception: " + e); }
		/// <summary>Host check: the exceptions the scripts threw since the last EngineHost.Reset.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
	}

	// Keys the host presses: GetKeyUp holds for the next frame only.
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		/// <summary>Host input: presses or releases a key.</summary>
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed) held.Add(key);
			else if (held.Remove(key)) up.Add(key);
		}
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		internal static void EndFrame() { up.Clear(); }
		internal static void Clear() { held.Clear(); up.Clear(); }
	}
}
