/*
 * Holds the rebate target amount and the reward items that Decode fills in; RewardItemInfo pairs
 * an item id with a count.
 */
using System.Collections.Generic;

public class IapRebateRewards
{
	public class RewardItemInfo
	{
		public long rewardItemId;
		public long rewardItemCount;
		public bool hasSpecialEffect;
	}
	
	//-1 means no reward
	private long targetRechargeAmount = -1;
	public long TargetRechargeAmount { get { return targetRechargeAmount; } set { targetRechargeAmount = value; } }
	
	public List<RewardItemInfo> rewardItemInfoList = new List<RewardItemInfo>();
}
