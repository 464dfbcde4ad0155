/// <summary>
/// Board kinds. The order 0 to 2 names and types the ranking's board buttons.
/// </summary>
public enum leaderboardType {
	me,
	friend,
	top
}
