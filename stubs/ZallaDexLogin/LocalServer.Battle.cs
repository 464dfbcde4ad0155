// Stand-in for the studio's game server, the shooter's battle: starting one (energy and items) and its report (records, coins, kills, xp).
using System;
using SimpleJSON;

namespace ZallaDexLogin {
	public static partial class LocalServer {
		// The kills in the report, in its order; also the achieve keys.
		static readonly string[] Kills = { "imp", "gargoyle", "harpy", "devil", "chimera", "drake", "fairy", "whelp", "serpent", "golem", "dragon" };

		/// <summary>Takes one energy point and one of each item sent; nothing is taken when one is missing.</summary>
		public static string StartBattle (int mode, string[] items) {
			JSONNode owned = Player["items"];
			foreach (string item in items ?? new string[0])
				if (owned[item].AsInt < 1) throw new ServerError("no " + item);
			UseEnergy(1);
			foreach (string item in items ?? new string[0]) owned[item].AsInt -= 1;
			return "";
		}

		/// <summary>
		/// The result line "score,coin,distance,bombs left,kills of each mob": keeps the best score and distance, adds the
		/// coins and kills, keeps the bombs left, and gives xp to the player (score / 20 + distance / 100) and half of it to
		/// each pet in the deck. Answers {battleXP, petXP}; the player's stats are sent back.
		/// </summary>
		public static string ReportBattle (string report) {
			JSONNode a = Player, stats = a["stats"];
			int[] v = Array.ConvertAll(report.Split(','), s => int.TryParse(s, out int n) && n >= 0 ? n : -1);
			if (v.Length != 4 + Kills.Length || Array.IndexOf(v, -1) >= 0) throw new ServerError("bad report");
			stats["score"].AsInt = Math.Max(stats["score"].AsInt, v[0]);
			stats["distance"].AsInt = Math.Max(stats["distance"].AsInt, v[2]);
			stats["coin"].AsInt += v[1];
			if (a["items"]["CONSUM009C"] != null) a["items"]["CONSUM009C"].AsInt = v[3];
			for (int i = 0; i < Kills.Length; i++)
				if (v[4 + i] > 0) a["achieve"][Kills[i]].AsInt += v[4 + i];
			int battleXP = v[0] / 20 + v[2] / 100, petXP = battleXP / 2;
			GainXP(battleXP);
			JSONNode pets = a["decks"][0]["pets"];
			for (int i = 0; i < a["pets"].Count; i++) {
				JSONNode pet = a["pets"][i];
				if (pet["id"].AsInt != pets[0].AsInt && pet["id"].AsInt != pets[1].AsInt) continue;
				pet["xp"].AsInt += petXP;
				int cap = ((string)pet["type"])[4] == '2' ? 20 : 10;
				while (pet["xp"].AsInt >= PetXpReq(pet["level"].AsInt, cap)) pet["level"].AsInt += 1;
			}
			PlayerProfile.playerStats = Copy(stats);
			return "{\"battleXP\":" + battleXP + ",\"petXP\":" + petXP + "}";
		}

		/// <summary>The xp a pet needs for the level after lvl (the client's PetTab.XpReq); none past the cap.</summary>
		static float PetXpReq (int lvl, int cap) {
			if (lvl >= cap) return float.PositiveInfinity;
			if (lvl <= 0) return 0f;
			return lvl <= 10 ? 10 * lvl + (1 + lvl) * lvl * 15 / 2 : 20 * lvl + (1 + lvl) * lvl * 25 / 2 - 650;
		}
	}
}
