/// <summary>
/// Missions in ShepherdMission's ranges: 1-5 coin, 6-9 grow, 10-14 product, 15-17 breed. The names
/// are also text keys.
/// </summary>
public enum ShepherdMissionEnum {
	none = 0,
	coin1k,
	coin2k,
	coin3k,
	coin4k,
	coin5k,
	grow5,
	grow20,
	evolve3,
	evolve15,
	sellAny20,
	sellWool10,
	sellMilk10,
	sellYarn5,
	sellCheese5,
	breed1,
	breed3,
	breed5
}
