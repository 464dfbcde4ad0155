/*
 * Holds a reward's type, enum value and amount. Collecting credits only currency rewards.
 */
using UnityEngine;
public struct ClientReward {
	public RewardType type;
	public int rewardEnum, amount;
	public ClientReward(RewardType type, int rewardEnum, int amount){
		this.type = type;
		this.rewardEnum = rewardEnum;
		this.amount = amount;
	}
	
	public void collect(){
		if(type == RewardType.currency)
			DragoonSave.earnCurrency((InGameCurrency)rewardEnum, amount);
	}
}
