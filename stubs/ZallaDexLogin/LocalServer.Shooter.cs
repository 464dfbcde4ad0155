// Stand-in for the studio's game server, the shooter's start path: sign-in, the batch fetch, energy, mail, missions, leaderboards, language and the version check.
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace ZallaDexLogin {
	public static partial class LocalServer {
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		const int ErgSeconds = 8 * 60;

		/// <summary>Answers DragoonInit.VersionChecker with the current version of the game the form names.</summary>
		internal static void RegisterVersionCheck () {
			WWW.RegisterHandler("http://www.gamestudio.example/versionCheck.php", (url, form) => {
				if (Data == null || tables[form.fields["game"]] == null) throw new ServerError("unknown game");
				return tables[form.fields["game"]]["version"];
			});
		}

		/// <summary>A hero of index 0..2 (H001..H003) as the account keeps it: every stat at 1, no skill.</summary>
		static JSONNode NewHero (int id, int hero) {
			return JSONNode.Parse("{\"id\":" + id + ",\"type\":\"H00" + (hero + 1) + "\",\"stats\":[1,1,1],\"skill\":[0,0,0,0,0,0]}");
		}

		public static string ServerTime () {
			return Now.ToString(TimeFormat);
		}

		/// <summary>The signed-in account; a request without one is refused.</summary>
		public static JSONNode Player { get { JSONNode a = Account; if (a == null) throw new ServerError("not signed in"); return a; } }
		public static JSONNode Stats { get { return Player["stats"]; } }

		/// <summary>Signs in the account whose field (nick, fbID or googleID) is id, or makes one that starts with the hero of that index.</summary>
		public static string SignIn (string field, string id, string lang, int hero) {
			if (hero < 0 || hero > 2) throw new ServerError("no such hero");
			JSONNode a = null;
			for (int i = 0; i < Accounts.Count; i++) if ((string)Accounts[i][field] == id) a = Accounts[i];
			if (a == null) {
				string pid = (100001 + Accounts.Count).ToString();
				a = Copy(Data["start"]);
				a["pid"] = pid;
				a["nick"] = field == "nick" ? id : (string)Data["nickPrefix"] + pid;
				a["fbID"] = "";
				a["googleID"] = "";
				a[field] = id;
				a["stats"]["ergTime1"] = ServerTime();
				a["heroes"][0] = NewHero(1, hero);
				a["decks"][0] = JSONNode.Parse("{\"id\":1,\"hero\":1,\"pets\":[0,0]}");
				a["pets"] = new JSONArray();
				a["nextID"].AsInt = 2;
				for (int i = 0; i < a["mail"].Count; i++) {
					a["mail"][i]["mid"].AsInt = NewID(a);
					a["mail"][i]["date"] = ServerTime();
				}
				Accounts[pid] = a;
			}
			a["lang"] = lang;
			SignedIn = a["pid"];
			GainXP(0);
			PlayerProfile.AccessToken = "local-" + a["pid"] + "-" + Now.Ticks;
			return "";
		}

		/// <summary>FB or Google sign-in: this device's social identity (made on first use) names the account.</summary>
		public static string SocialSignIn (string field, string lang, int hero) {
			string user = field + "User";
			if (Game[user] == null) Game[user] = (field == "fbID" ? "FB" : "G") + Now.Ticks % 1000000000;
			return SignIn(field, Game[user], lang, hero);
		}

		public static string PlayerInfo () {
			JSONNode a = Player;
			PlayerProfile.playerInfo.nick = a["nick"];
			PlayerProfile.playerInfo.pid = a["pid"];
			PlayerProfile.playerInfo.fbID = a["fbID"];
			PlayerProfile.playerInfo.googleID = a["googleID"];
			return a["nick"];
		}

		/// <summary>The next id for the account's heroes, decks, pets and mail.</summary>
		public static int NewID (JSONNode a = null) {
			a = a ?? Player;
			int id = a["nextID"].AsInt;
			a["nextID"].AsInt = id + 1;
			return id;
		}

		/// <summary>Adds xp, levels up by Data["levels"] (the xp that reaches level 2, 3, ...) and sets xplow and xphi.</summary>
		public static void GainXP (int xp) {
			JSONNode stats = Stats, levels = Data["levels"];
			stats["xp"].AsInt += xp;
			while (stats["playerLvl"].AsInt <= levels.Count && stats["xp"].AsInt >= levels[stats["playerLvl"].AsInt - 1].AsInt) stats["playerLvl"].AsInt += 1;
			int lvl = stats["playerLvl"].AsInt;
			stats["xplow"].AsInt = lvl > 1 ? levels[lvl - 2].AsInt : 0;
			stats["xphi"].AsInt = lvl <= levels.Count ? levels[lvl - 1].AsInt : stats["xplow"].AsInt + 1;
		}

		/// <summary>DragoonSave.erg1's rule: below erg1max, one point per full 8 minutes since ergTime1, which moves on by the points gained.</summary>
		public static int Energy (JSONNode stats) {
			int erg = stats["erg1"].AsInt, max = stats["erg1max"].AsInt;
			if (erg >= max) return erg;
			DateTime t = Time(stats["ergTime1"]);
			int gained = (int)(Now - t).TotalSeconds / ErgSeconds;
			if (gained > 0) {
				stats["erg1"].AsInt = erg = Math.Min(erg + gained, max);
				stats["ergTime1"] = t.AddSeconds(gained * ErgSeconds).ToString(TimeFormat);
			}
			return erg;
		}

		/// <summary>Takes n energy points; spending from a full bar starts the 8-minute clock.</summary>
		public static void UseEnergy (int n) {
			JSONNode stats = Stats;
			int erg = Energy(stats);
			if (erg < n) throw new ServerError("not enough energy");
			if (erg >= stats["erg1max"].AsInt) stats["ergTime1"] = ServerTime();
			stats["erg1"].AsInt = erg - n;
		}

		/// <summary>Copies the signed-in account into PlayerProfile, as batchFetch answers.</summary>
		public static void Fetch () {
			JSONNode a = Player;
			Energy(a["stats"]);
			PlayerProfile.playerStats = Copy(a["stats"]);
			PlayerProfile.ItemList = Copy(a["items"]);
			PlayerProfile.Achieve = Copy(a["achieve"]);
			PlayerProfile.GalleryList = Copy(a["gallery"]);
			PlayerProfile.ExchangeRate = Rates();
			PlayerProfile.HeroList = new Hero[a["heroes"].Count];
			for (int i = 0; i < PlayerProfile.HeroList.Length; i++) {
				JSONNode h = a["heroes"][i];
				PlayerProfile.HeroList[i] = new Hero { id = h["id"].AsInt, type = h["type"], stats = Ints(h["stats"]), skill = Ints(h["skill"]) };
			}
			PlayerProfile.DeckList = new Deck[a["decks"].Count];
			for (int i = 0; i < PlayerProfile.DeckList.Length; i++) {
				JSONNode d = a["decks"][i];
				PlayerProfile.DeckList[i] = new Deck { id = d["id"].AsInt, hero = d["hero"].AsInt, pets = Ints(d["pets"]) };
			}
			PlayerProfile.PetList = new Pet[a["pets"].Count];
			for (int i = 0; i < PlayerProfile.PetList.Length; i++) {
				JSONNode p = a["pets"][i];
				PlayerProfile.PetList[i] = new Pet { id = p["id"].AsInt, type = p["type"], level = p["level"].AsInt, xp = p["xp"].AsInt, gender = p["gender"].AsInt,
					status = p["status"].AsInt, cooldown1 = Time(p["cooldown1"]), cooldown2 = Time(p["cooldown2"]) };
			}
			PlayerProfile.Mail = new MailInfo[a["mail"].Count];
			for (int i = 0; i < PlayerProfile.Mail.Length; i++) {
				JSONNode m = a["mail"][i];
				PlayerProfile.Mail[i] = new MailInfo { mid = m["mid"].AsInt, subject = m["subject"], sender = m["sender"], date = m["date"], message = m["message"],
					url = m["url"], isRead = m["isRead"].AsBool, isCollected = m["isCollected"].AsBool, reward = ToReward(m["reward"]) };
			}
			Mission mission = new Mission();
			int mid = a["mission"]["id"].AsInt;
			if (mid > 0 && mid <= Data["missions"].Count) {
				JSONNode d = Data["missions"][mid - 1];
				mission.missionID = mid;
				mission.mName = d["mName"];
				mission.count = d["count"].AsInt;
				mission.complete = Math.Min(mission.count, a["achieve"][(string)d["kind"]].AsInt - a["mission"]["start"].AsInt);
				mission.coin = d["coin"].AsInt;
				mission.xp = d["xp"].AsInt;
			}
			PlayerProfile.LastMission = mission;
			FetchTown(a);
		}

		static JSONClass Copy (JSONNode node) { return (JSONClass)JSONNode.Parse(node == null ? "{}" : node.ToString()); }
		static int[] Ints (JSONNode node) {
			int[] r = new int[node.Count];
			for (int i = 0; i < r.Length; i++) r[i] = node[i].AsInt;
			return r;
		}

		/// <summary>The server's extra text for the account's language, or empty.</summary>
		public static string LanguageText () { return Data["text"][(string)Player["lang"]] ?? ""; }

		public static string BatchFetch () {
			Fetch();
			return LanguageText();
		}

		/// <summary>SetLang has no reply: the signed-in account's language changes at once.</summary>
		internal static void SetLang (string lang) {
			if (Account != null) Account["lang"] = lang;
		}

		/// <summary>missionQuery(0): the current mission, the first one for a new account.</summary>
		public static string NextMission () {
			JSONNode a = Player;
			if (a["mission"] == null && Data["missions"].Count > 0) {
				a["mission"]["id"].AsInt = 1;
				a["mission"]["start"].AsInt = a["achieve"][(string)Data["missions"][0]["kind"]].AsInt;
			}
			Fetch();
			return PlayerProfile.LastMission.missionID.ToString();
		}

		/// <summary>
		/// Ranks every account by the stat key. top: the first ten; friends: the player alone (an invite finds no friends);
		/// otherwise the five above and below the player.
		/// </summary>
		public static string Leaderboard (string key, Dictionary<string, Ranking[]> boards, bool top, bool friends) {
			string me = Player["pid"];
			List<JSONNode> all = new List<JSONNode>();
			for (int i = 0; i < Accounts.Count; i++) all.Add(Accounts[i]);
			all.Sort((x, y) => y["stats"][key].AsInt.CompareTo(x["stats"][key].AsInt));
			List<Ranking> board = new List<Ranking>();
			for (int i = 0; i < all.Count; i++) {
				Ranking r = new Ranking { rank = i + 1, nick = all[i]["nick"], score = all[i]["stats"][key].AsInt, isMe = (string)all[i]["pid"] == me };
				if (r.isMe) PlayerProfile.MyRanking[key] = r;
				board.Add(r);
			}
			int at = board.FindIndex(r => r.isMe);
			if (friends) board = board.GetRange(at, 1);
			else if (top) board = board.GetRange(0, Math.Min(10, board.Count));
			else board = board.GetRange(Math.Max(0, at - 5), Math.Min(board.Count, at + 6) - Math.Max(0, at - 5));
			boards[key] = board.ToArray();
			return board.Count.ToString();
		}
	}
}
