// Stand-in for the studio's game server, the farm's part: buildings and sheep in the batch fetch, pet and stats updates, XP, the gallery and cloud saves.
using System;
using System.Globalization;
using SimpleJSON;

namespace ZallaDexLogin {
	// The farm's account (State["YOUR_FARM_GAME_ID"]) is the shooter's layout (ACCOUNT.md) with "buildings": [ {id, type, rank, upgrade, status, task, rID,
	// upgradeFinish, taskFinish} ] from Data["start"], pets {id, type, gender, status, cooldown1, cooldown2}, "gallery": { breed: number sold } and "save" (the cloud save).
	public static partial class LocalServer {
		public const string FarmGame = "YOUR_FARM_GAME_ID";

		/// <summary>The shooter's batch fetch (with the sheep), then the farm's buildings and fixed tables.</summary>
		public static string FarmBatchFetch () {
			string text = BatchFetch();
			JSONNode a = Player;
			PlayerProfile.BuildList = new Build[a["buildings"].Count];
			for (int i = 0; i < PlayerProfile.BuildList.Length; i++) PlayerProfile.BuildList[i] = ToBuild(a["buildings"][i], new Build());
			PlayerProfile.BuildReq = new JSONClass();
			PlayerProfile.BuildReq["array"] = JSONNode.Parse(Data["buildReq"].ToString());
			PlayerProfile.AlchemyRecipes = (JSONArray)JSONNode.Parse(Data["recipes"].ToString());
			PlayerProfile.PriceList = Copy(Data["prices"]);
			return text;
		}

		static DateTime Time (string s) {
			return s == null ? DateTime.MinValue : DateTime.ParseExact(s, TimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>Copies the account's building b into the client's record c.</summary>
		static Build ToBuild (JSONNode b, Build c) {
			c.id = b["id"].AsInt; c.type = b["type"]; c.rank = b["rank"].AsInt; c.upgrade = b["upgrade"].AsInt; c.status = b["status"].AsInt;
			c.task = b["task"].AsInt; c.rID = b["rID"].AsInt; c.upgradeFinish = Time(b["upgradeFinish"]); c.taskFinish = Time(b["taskFinish"]);
			return c;
		}

		/// <summary>updateStatus sets the pet's status (99, sold, takes it off the account); updateType changes its type.</summary>
		public static string PetQuery (PetQuery q) {
			JSONNode pet = FindByID(Player["pets"], q.id, "pet");
			if (q.action == PetAction.updateType) pet["type"] = q.type;
			else if (q.value == 99) {
				JSONNode pets = Player["pets"];
				for (int i = 0; i < pets.Count; i++) if (pets[i]["id"].AsInt == q.id) { pets.Remove(i); break; }
			} else pet["status"].AsInt = q.value;
			return q.id.ToString();
		}

		/// <summary>set, earn or spend a stat; spending more than there is is refused. Answers the new value.</summary>
		public static string StatsQuery (StatsQuery q) {
			JSONNode stats = Stats;
			if (q.action == StatsAction.set) stats[q.key].AsInt = q.value;
			else if (q.action == StatsAction.earn) stats[q.key].AsInt += q.value;
			else Pay(q.key, q.value);
			PlayerProfile.playerStats = Copy(stats);
			return stats[q.key].AsInt.ToString();
		}

		public static string AddXP (int xp) {
			GainXP(xp);
			PlayerProfile.playerStats = Copy(Stats);
			return Stats["playerLvl"];
		}

		/// <summary>Counts one more sale of the breed.</summary>
		public static string GalleryQuery (string breed) {
			JSONNode gallery = Player["gallery"];
			gallery[breed].AsInt += 1;
			PlayerProfile.GalleryList = Copy(gallery);
			return gallery[breed];
		}

		public static string UploadSave (string save) {
			Player["save"] = save;
			return "";
		}

		public static string DownloadSave () {
			return (string)Player["save"] ?? "";
		}
	}
}
