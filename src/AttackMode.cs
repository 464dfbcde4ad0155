/// <summary>
/// A hatchling's attack, read by name from Config/Hatchling.
/// </summary>
public enum AttackMode {
	fire1,
	fire1x2,
	fire2,
	water1,
	water1x2,
	water2,
	wind1,
	wind1x2,
	wind2,
	pet1,
	pet1x2,
	pet1x3,
	pet3,
	petb,
	pet2t,
	petp1,
	petp2,
	shock,
	charge
}
