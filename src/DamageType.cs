/// <summary>
/// basic must be 0 (a default Damage is basic); fire, water and wind follow in a cycle of three.
/// </summary>
public enum DamageType {
	basic = 0,
	fire,
	water,
	wind
}

public enum DamageEffect {
	none = 0,
	poison,
	instakill,
	charge
}
