/// <summary>
/// Also used as an index: fire 0, water 1, wind 2.
/// </summary>
public enum CannonEnum {
	fire,
	water,
	wind
}
