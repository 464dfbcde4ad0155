/// <summary>
/// Reward kinds: currency is 0 and item is 1.
/// </summary>
public enum RewardType {
	currency = 0,
	item
}
