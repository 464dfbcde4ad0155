/// <summary>
/// Five boss kinds, fairy through dragon, numbered 0 to 4.
/// </summary>
public enum BossEnum {
	fairy,
	whelp,
	serpent,
	golem,
	dragon
}
