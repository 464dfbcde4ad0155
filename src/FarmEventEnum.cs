/// <summary>
/// The farm's random events; the value indexes SaveData.eventOccurred.
/// </summary>
public enum FarmEventEnum {
	none = 0,
	rain,
	snow,
	famine,
	hygene,
	wolf
}
