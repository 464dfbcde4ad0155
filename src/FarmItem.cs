/// <summary>
/// Farm items; the value is the item's bit in SaveData.items.
/// </summary>
public enum FarmItem {
	food1,
	food2,
	sunny,
	saving,
	cleaner,
	dog,
	doll,
	vaccine
}
