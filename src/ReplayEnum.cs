/// <summary>
/// What a ReplayButton replays, in the order of MissionTab.replayButtons.
/// </summary>
public enum ReplayEnum {
	tut1,
	tut2,
	tut3,
	tut4,
	tut5,
	tut6,
	questlog
}
