/// <summary>
/// The values are the server's reward enums (see CheckinTab.currencyString); the names are text keys.
/// </summary>
public enum InGameCurrency {
	coin = 0,
	credit,
	gem = 2,
	tickC,
	tickR,
	tickG
}
