// Stand-in for the studio's game server, the farm's sheep shop: drawPet for the farm.
using SimpleJSON;

namespace ZallaDexLogin {
	// Data["sheepDraw"]: an offer (currency and price, e.g. "coin400", "tickC1") -> the stars it draws from, one picked at random;
	// Data["breedList"]: the breeds of each star, as sheepCfg lists them.
	public static partial class LocalServer {
		/// <summary>Draws count newborn sheep (status 0, either gender) for the offer's price; LastPet is the last one.</summary>
		public static string FarmDrawPet (string currency, int price, int count) {
			JSONNode stars = Data["sheepDraw"][currency + price];
			if (stars == null || count < 1) throw new ServerError("wrong price");
			Pay(currency, price * count);
			for (int i = 0; i < count; i++) {
				JSONNode breeds = Data["breedList"][stars[dice.Next(stars.Count)].AsInt - 1];
				Pet pet = new Pet { id = NewID(), type = breeds[dice.Next(breeds.Count)], gender = dice.Next(2) };
				Player["pets"].Add(JSONNode.Parse("{\"id\":" + pet.id + ",\"type\":\"" + pet.type + "\",\"gender\":" + pet.gender + ",\"status\":0}"));
				System.Array.Resize(ref PlayerProfile.PetList, PlayerProfile.PetList.Length + 1);
				PlayerProfile.PetList[PlayerProfile.PetList.Length - 1] = PlayerProfile.LastPet = pet;
			}
			PlayerProfile.playerStats = Copy(Stats);
			return PlayerProfile.LastPet.type;
		}
	}
}
