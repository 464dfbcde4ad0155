// Stand-in for the studio's game server, the farm's buildings: building, upgrading and demolishing on Data["buildReq"], workshop jobs on Data["recipes"], the altar and product sales.
using System;
using SimpleJSON;

namespace ZallaDexLogin {
	// A building's "upgrade" is 1 + the buildReq row under construction (0 when idle): complete turns the plot into that row's type and rank,
	// cancel refunds its price. A workshop's "task" is the quantity in production of recipe "rID" until "taskFinish".
	public static partial class LocalServer {
		/// <summary>Copies the building, the items and the stats into the client's profile.</summary>
		static void FetchBuilding (JSONNode b) {
			ToBuild(b, Array.Find(PlayerProfile.BuildList, x => x.id == b["id"].AsInt));
			PlayerProfile.ItemList = Copy(Player["items"]);
			PlayerProfile.playerStats = Copy(Stats);
		}

		static void TakeItem (string item, int qty) {
			JSONNode items = Player["items"];
			if (qty < 1 || items[item].AsInt < qty) throw new ServerError("not enough " + item);
			items[item].AsInt -= qty;
			if (items[item].AsInt == 0) items.Remove(item);
		}

		static JSONNode Recipe (int rID) {
			JSONNode r = Data["recipes"];
			for (int i = 0; i < r.Count; i++) if (r[i]["rID"].AsInt == rID) return r[i];
			throw new ServerError("no such recipe");
		}

		public static string BuildQuery (BuildQuery q) {
			JSONNode b = FindByID(Player["buildings"], q.id, "building"), rows = Data["buildReq"];
			int row = b["upgrade"].AsInt - 1;
			string message = "";
			switch (q.action) {
			case BuildAction.upgrade:
				// arg is the type the plot becomes: "landEmpt" for land, a new building, or its own type for the next rank.
				if (row >= 0 || b["task"].AsInt > 0) throw new ServerError("busy");
				for (row = 0; row < rows.Count; row++)
					if ((string)rows[row]["fromType"] == (string)b["type"] && rows[row]["fromRank"].AsInt == b["rank"].AsInt && (string)rows[row]["type"] == q.arg) break;
				if (row == rows.Count) throw new ServerError("cannot build");
				Pay(rows[row]["currency"], rows[row]["price"].AsInt);
				b["upgrade"].AsInt = row + 1;
				b["status"].AsInt = 0;
				b["upgradeFinish"] = Now.AddSeconds(rows[row]["buildSec"].AsInt).ToString(TimeFormat);
				break;
			case BuildAction.complete:
				// n gems finish it early: one per started 10 minutes left.
				if (row < 0) throw new ServerError("nothing to complete");
				double left = (Time(b["upgradeFinish"]) - Now).TotalMinutes;
				if (left > 0 && q.n < Math.Ceiling(left * 0.1)) throw new ServerError("not finished");
				if (q.n > 0) Pay("gem", q.n);
				b["type"] = rows[row]["type"];
				b["rank"].AsInt = rows[row]["rank"].AsInt;
				b["upgrade"].AsInt = 0;
				b["status"].AsInt = 1;
				message = b["rank"];
				break;
			case BuildAction.cancel:
				// The price comes back in its currency; the answer is the coins refunded.
				if (row < 0) throw new ServerError("nothing to cancel");
				Stats[rows[row]["currency"]].AsInt += rows[row]["price"].AsInt;
				b["upgrade"].AsInt = 0;
				b["status"].AsInt = 1;
				message = (string)rows[row]["currency"] == "coin" ? (string)rows[row]["price"] : "0";
				break;
			case BuildAction.destroy:
				if (((string)b["type"]).Length != 4 || (string)b["type"] == "BD01" || row >= 0 || b["task"].AsInt > 0) throw new ServerError("cannot destroy");
				b["type"] = "landEmpt";
				b["rank"].AsInt = 0;
				b["status"].AsInt = 0;
				break;
			case BuildAction.task:
				// Makes n of the recipe's product from n of its item1 at its price each, in sec each.
				JSONNode recipe = Recipe(int.Parse(q.arg));
				if (b["task"].AsInt > 0 || row >= 0) throw new ServerError("busy");
				if (q.n < 1) throw new ServerError("bad quantity");
				TakeItem(recipe["item1"], q.n);
				Pay("coin", recipe["price"].AsInt * q.n);
				b["task"].AsInt = q.n;
				b["rID"].AsInt = recipe["rID"].AsInt;
				b["taskFinish"] = Now.AddSeconds(recipe["sec"].AsInt * q.n).ToString(TimeFormat);
				break;
			case BuildAction.comtask:
				if (b["task"].AsInt == 0) throw new ServerError("no task");
				if (Time(b["taskFinish"]) > Now) throw new ServerError("not finished");
				JSONClass made = new JSONClass();
				made["count"].AsInt = b["task"].AsInt;
				made["item"] = Recipe(b["rID"].AsInt)["product"];
				Player["items"][made["item"]].AsInt += made["count"].AsInt;
				b["task"].AsInt = 0;
				b["rID"].AsInt = 0;
				message = made.ToString();
				break;
			}
			FetchBuilding(b);
			return message;
		}

		/// <summary>The altar (destroy, the altar's id, a sheep id): an adult or old sheep leaves the farm for Data["altar"][its breed].</summary>
		public static string BreedQuery (BuildQuery q) {
			if (q.action != BuildAction.destroy || (string)FindByID(Player["buildings"], q.id, "building")["type"] != "BD11") throw new ServerError("not available");
			int id = int.Parse(q.arg);
			JSONNode pet = FindByID(Player["pets"], id, "pet");
			if (pet["status"].AsInt != 1 && pet["status"].AsInt != 2) throw new ServerError("not a ram");
			string item = Data["altar"][(string)pet["type"]];
			if (item == null) throw new ServerError("not accepted");
			PetQuery(new PetQuery(PetAction.updateStatus, id, 99));
			PlayerProfile.PetList = Array.FindAll(PlayerProfile.PetList, p => p.id != id);
			Player["items"][item].AsInt += 1;
			PlayerProfile.ItemList = Copy(Player["items"]);
			JSONClass given = new JSONClass();
			given["item"] = item;
			return given.ToString();
		}

		/// <summary>The farm's itemQuery: sell qty of a product at Data["prices"]; answers the coins earned.</summary>
		public static string SellProduct (ItemQuery q) {
			int price = Data["prices"][q.item].AsInt;
			if (q.action != ItemAction.sell || price <= 0) throw new ServerError("not available");
			TakeItem(q.item, q.qty);
			Stats["coin"].AsInt += price * q.qty;
			PlayerProfile.ItemList = Copy(Player["items"]);
			PlayerProfile.playerStats = Copy(Stats);
			return (price * q.qty).ToString();
		}
	}
}
