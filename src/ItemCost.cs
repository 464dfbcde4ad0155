/*
 * Pairs a currency with an amount, used as a price.
 */
using UnityEngine;

public struct ItemCost{
	public InGameCurrency currency;
	public int amount;
	public ItemCost(InGameCurrency currency, int amount){
		this.currency = currency;
		this.amount = amount;
	}
}
