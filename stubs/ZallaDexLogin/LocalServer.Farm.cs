// Stand-in for the studio's game server, the farm's part: buildings and sheep in the batch fetch, pet and stats updates, XP, the gallery and cloud saves.
using System;
using System.Globalization;
using SimpleJSON;

namespace ZallaDexLogin {
	// The farm's account (State["YOUR_FARM_GAME_ID"]) is the shooter's layout (ACCOUNT.md) with "buildings": [ {id, type, rank, upgrade, status, task, rID,
	// upgradeFinish, taskFinish} ] from Data["start"], pets {id, type, gender, status, cooldown1, cooldown2}, "gallery": { breed: number sold } and "save" (the cloud save).
	public static partial class LocalServer {
		public const string FarmGame = "YOUR_FARM_GAME_ID";

		/// <summary>The shooter's batch fetch, then the farm's buildings, sheep and fixed tables.</summary>
		public static string FarmBatchFetch () {
			string text = BatchFetch();
			JSONNode a = Player;
			PlayerProfile.BuildList = new Build[a["buildings"].Count];
			for (int i = 0; i < PlayerProfile.BuildList.Length; i++) {
				JSONNode b = a["buildings"][i];
				PlayerProfile.BuildList[i] = new Build { id = b["id"].AsInt, type = b["type"], rank = b["rank"].AsInt, upgrade = b["upgrade"].AsInt, status = b["status"].AsInt,
					task = b["task"].AsInt, rID = b["rID"].AsInt, upgradeFinish = Time(b["upgradeFinish"]), taskFinish = Time(b["taskFinish"]) };
			}
			PlayerProfile.PetList = new Pet[a["pets"].Count];
			for (int i = 0; i < PlayerProfile.PetList.Length; i++) {
				JSONNode p = a["pets"][i];
				PlayerProfile.PetList[i] = new Pet { id = p["id"].AsInt, type = p["type"], gender = p["gender"].AsInt, status = p["status"].AsInt,
					cooldown1 = Time(p["cooldown1"]), cooldown2 = Time(p["cooldown2"]) };
			}
			PlayerProfile.BuildReq = new JSONClass();
			PlayerProfile.BuildReq["array"] = JSONNode.Parse(Data["buildReq"].ToString());
			PlayerProfile.AlchemyRecipes = (JSONArray)JSONNode.Parse(Data["recipes"].ToString());
			PlayerProfile.PriceList = Copy(Data["prices"]);
			return text;
		}

		static DateTime Time (string s) {
			return s == null ? DateTime.MinValue : DateTime.ParseExact(s, TimeFormat, CultureInfo.InvariantCulture);
		}

		static JSONNode FindPet (int id) {
			JSONNode pets = Player["pets"];
			for (int i = 0; i < pets.Count; i++) if (pets[i]["id"].AsInt == id) return pets[i];
			throw new ServerError("no such pet");
		}

		/// <summary>updateStatus sets the pet's status (99, sold, takes it off the account); updateType changes its type.</summary>
		public static string PetQuery (PetQuery q) {
			JSONNode pet = FindPet(q.id);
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
			int value = stats[q.key].AsInt;
			if (q.action == StatsAction.set) value = q.value;
			else if (q.action == StatsAction.earn) value += q.value;
			else if (value < q.value) throw new ServerError("not enough " + q.key);
			else value -= q.value;
			stats[q.key].AsInt = value;
			PlayerProfile.playerStats = Copy(stats);
			return value.ToString();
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
