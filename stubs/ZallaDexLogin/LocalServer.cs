// Stand-in for the studio's game server (core): accounts in memory and in persistentDataPath/server.json, fixed tables from ServerData.json, replies on a later frame.
using System;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace ZallaDexLogin {
	/// <summary>A request the server refuses; its message is the error the client gets.</summary>
	public class ServerError : Exception {
		public ServerError (string message) : base(message) { }
	}

	public static partial class LocalServer {
		/// <summary>Tests move the server's clock with this.</summary>
		public static TimeSpan ClockOffset;
		public static DateTime Now { get { return DateTime.Now + ClockOffset; } }

		// State: { gameID: { "accounts": { pid: {...} }, "signedIn": pid, ... } }.
		static JSONClass state;
		static JSONClass tables;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "server.json"); } }

		public static JSONClass State {
			get {
				if (state == null) state = File.Exists(FilePath) ? (JSONClass)JSONNode.Parse(File.ReadAllText(FilePath)) : new JSONClass();
				return state;
			}
		}

		/// <summary>The state of the game that PlayerProfile.setGame named.</summary>
		public static JSONNode Game { get { return State[PlayerProfile.gameID]; } }
		public static JSONNode Accounts { get { return Game["accounts"]; } }
		/// <summary>The pid signed in on this device, or null.</summary>
		public static string SignedIn { get { return Game["signedIn"]; } set { Game["signedIn"] = value; } }
		/// <summary>The signed-in account, or null.</summary>
		public static JSONNode Account { get { string pid = SignedIn; return pid == null ? null : Accounts[pid]; } }

		/// <summary>This game's fixed tables from ServerData.json.</summary>
		public static JSONNode Data {
			get {
				if (tables == null) tables = (JSONClass)JSONNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ZallaDexLogin", "ServerData.json")));
				return tables[PlayerProfile.gameID];
			}
		}

		public static void Save () {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, State.ToString());
		}

		/// <summary>Forgets every account, the clock offset and the client's profile, and deletes server.json.</summary>
		public static void Reset () {
			state = null;
			ClockOffset = TimeSpan.Zero;
			if (File.Exists(FilePath)) File.Delete(FilePath);
			PlayerProfile.Clear();
			PlayerProfile.gameID = null;
			PlayerProfile.language = null;
			PlayerProfile.Shared.Clear();
		}

		/// <summary>
		/// Runs job on a later frame, as the server does on receiving the request, saves the state, and answers cb with
		/// (null, the job's return value), or (the error, null) when the job throws ServerError; a device without a
		/// connection reaches no server.
		/// </summary>
		public static void Answer (ZallaDexProfileCallback cb, Func<string> job) {
			EngineHost.Schedule(() => {
				string error = null, message = null;
				try {
					if (Application.internetReachability == NetworkReachability.NotReachable) throw new ServerError("no connection");
					message = job();
				} catch (ServerError e) {
					error = e.Message;
				}
				Save();
				cb(error, message);
			});
		}

		/// <summary>The answer to a request whose job is not done yet.</summary>
		public static void NotAvailable (ZallaDexProfileCallback cb) {
			Answer(cb, () => { throw new ServerError("not available"); });
		}
	}
}
