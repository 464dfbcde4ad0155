// Stand-in for the studio's game server, the shooter's town: pets and eggs, heroes and decks, training, mission reports, the daily check-in and trophies.
using System;
using SimpleJSON;

namespace ZallaDexLogin {
	// The account keeps "checkin": {row, last "yyyy-MM-dd"} and "trophies": {name: 1 once collected}; the fixed tables are
	// Data["pets"] (the types an egg hatches), "eggPrice" {currency: price}, "heroPrice" {currency: price}, "checkin" (28 rewards)
	// and "trophies" [{TrophyName, kind (an achieve key), count, reward}].
	public static partial class LocalServer {
		static readonly Random dice = new Random();

		// Currencies and Pay are LocalServer.Panels.cs's.
		static void Grant (JSONNode reward) {
			if (reward["rewardType"].AsInt == 0) Stats[Currencies[reward["rewardEnum"].AsInt]].AsInt += reward["amount"].AsInt;
			else Player["items"][(string)reward["item"]].AsInt += reward["amount"].AsInt;
		}

		static Reward ToReward (JSONNode r) {
			return new Reward { rewardType = r["rewardType"].AsInt, rewardEnum = r["rewardEnum"].AsInt, amount = r["amount"].AsInt, item = r["item"] };
		}

		static JSONNode FindByID (JSONNode list, int id, string what) {
			for (int i = 0; i < list.Count; i++) if (list[i]["id"].AsInt == id) return list[i];
			throw new ServerError("no such " + what);
		}

		static string Today { get { return Now.ToString("yyyy-MM-dd"); } }

		/// <summary>Fetch's part for the town: the check-in calendar and row, and the trophies with their state.</summary>
		static void FetchTown (JSONNode a) {
			JSONNode rewards = Data["checkin"], trophies = Data["trophies"];
			PlayerProfile.CheckinList = new Reward[rewards.Count];
			for (int i = 0; i < rewards.Count; i++) PlayerProfile.CheckinList[i] = ToReward(rewards[i]);
			// A new cycle starts the day after the 28th check-in.
			bool can = (string)a["checkin"]["last"] != Today;
			int row = a["checkin"]["row"].AsInt;
			PlayerProfile.playerInfo.canCheckin = can;
			PlayerProfile.playerInfo.checkinRow = can && row >= rewards.Count ? 0 : row;
			PlayerProfile.Trophy = new TrophyInfo[trophies.Count];
			for (int i = 0; i < trophies.Count; i++) {
				JSONNode t = trophies[i];
				PlayerProfile.Trophy[i] = new TrophyInfo { TrophyName = t["TrophyName"], reward = ToReward(t["reward"]),
					achieved = a["achieve"][(string)t["kind"]].AsInt >= t["count"].AsInt, collected = a["trophies"][(string)t["TrophyName"]].AsInt > 0 };
			}
		}

		/// <summary>The shooter's petQuery: the farm's update (status 99 releases the pet), then PetList is sent back.</summary>
		public static string TownPetQuery (PetQuery q) {
			PetQuery(q);
			Fetch();
			return q.id.ToString();
		}

		/// <summary>Draws count pets at random from Data["pets"] at the table's price in that currency; LastPet is the last one.</summary>
		public static string DrawPet (string currency, int price, int count) {
			if (price <= 0 || Data["eggPrice"][currency].AsInt != price) throw new ServerError("wrong price");
			Pay(currency, price * count);
			JSONNode a = Player, pet = null;
			for (int i = 0; i < count; i++) {
				string type = Data["pets"][dice.Next(Data["pets"].Count)];
				pet = JSONNode.Parse("{\"id\":" + NewID() + ",\"type\":\"" + type + "\",\"level\":1,\"xp\":0}");
				a["pets"].Add(pet);
				a["gallery"][type].AsInt += 1;
			}
			// The client counts the new pet in its gallery itself (EggBuyButton).
			JSONClass gallery = PlayerProfile.GalleryList;
			Fetch();
			PlayerProfile.GalleryList = gallery;
			PlayerProfile.LastPet = PlayerProfile.PetList[PlayerProfile.PetList.Length - 1];
			return pet["type"];
		}

		/// <summary>Hires hero index 0..2 (H001..H003) at the table's price; it becomes LastHero.</summary>
		public static string DrawHero (string currency, int price, int hero) {
			if (hero < 0 || hero > 2) throw new ServerError("no such hero");
			if (price <= 0 || Data["heroPrice"][currency].AsInt != price) throw new ServerError("wrong price");
			JSONNode heroes = Player["heroes"];
			for (int i = 0; i < heroes.Count; i++) if ((string)heroes[i]["type"] == "H00" + (hero + 1)) throw new ServerError("hero owned");
			Pay(currency, price);
			int id = NewID();
			heroes.Add(NewHero(id, hero));
			Fetch();
			PlayerProfile.LastHero = PlayerProfile.HeroList[PlayerProfile.HeroList.Length - 1];
			return id.ToString();
		}

		/// <summary>Sets the deck's hero and pets; each must be the account's own (a pet id 0 is an empty slot).</summary>
		public static string EditDeck (int deckID, Deck deck) {
			JSONNode a = Player, d = FindByID(a["decks"], deckID, "deck");
			FindByID(a["heroes"], deck.hero, "hero");
			for (int i = 0; i < deck.pets.Length; i++) if (deck.pets[i] != 0) FindByID(a["pets"], deck.pets[i], "pet");
			d["hero"].AsInt = deck.hero;
			for (int i = 0; i < deck.pets.Length; i++) d["pets"][i].AsInt = deck.pets[i];
			Fetch();
			return deckID.ToString();
		}

		/// <summary>One more level of the hero's stat (0..2) or skill (6..11, skill 0..5) for the coins the panel asks.</summary>
		public static string BuyHeroStats (int heroID, int stat, int price) {
			JSONNode hero = FindByID(Player["heroes"], heroID, "hero");
			JSONNode level = stat >= 0 && stat < 3 ? hero["stats"][stat] : stat >= 6 && stat < 12 ? hero["skill"][stat - 6] : null;
			if (level == null) throw new ServerError("no such stat");
			Pay("coin", price);
			level.AsInt += 1;
			Fetch();
			return level.Value;
		}

		/// <summary>
		/// missionQuery(id): the current mission, once its count is reached, pays its coins and xp and the next one starts.
		/// LastMission stays the reported one until missionQuery(0) (Tavern pays its coins from it).
		/// </summary>
		public static string ReportMission (int id) {
			JSONNode a = Player, missions = Data["missions"];
			if (a["mission"]["id"].AsInt != id || id > missions.Count) throw new ServerError("no such mission");
			JSONNode m = missions[id - 1];
			if (a["achieve"][(string)m["kind"]].AsInt - a["mission"]["start"].AsInt < m["count"].AsInt) throw new ServerError("mission not complete");
			Stats["coin"].AsInt += m["coin"].AsInt;
			GainXP(m["xp"].AsInt);
			a["mission"]["id"].AsInt = id + 1;
			if (id < missions.Count) a["mission"]["start"].AsInt = a["achieve"][(string)missions[id]["kind"]].AsInt;
			return id.ToString();
		}

		/// <summary>Once a day: the row moves on and its reward is granted.</summary>
		public static string CheckIn () {
			JSONNode a = Player;
			if ((string)a["checkin"]["last"] == Today) throw new ServerError("already checked in");
			int row = a["checkin"]["row"].AsInt % Data["checkin"].Count + 1;
			Grant(Data["checkin"][row - 1]);
			a["checkin"]["row"].AsInt = row;
			a["checkin"]["last"] = Today;
			Fetch();
			return row.ToString();
		}

		/// <summary>collect: an achieved trophy's reward, once.</summary>
		public static string TrophyQuery (TrophyAction action, string name) {
			JSONNode a = Player, trophies = Data["trophies"], t = null;
			for (int i = 0; i < trophies.Count; i++) if ((string)trophies[i]["TrophyName"] == name) t = trophies[i];
			if (t == null) throw new ServerError("no such trophy");
			if (a["achieve"][(string)t["kind"]].AsInt < t["count"].AsInt) throw new ServerError("trophy not achieved");
			if (a["trophies"][name].AsInt > 0) throw new ServerError("trophy collected");
			Grant(t["reward"]);
			a["trophies"][name].AsInt = 1;
			Fetch();
			return name;
		}
	}
}
