/*
 * Plain data for one rebate tier: the recharge total that unlocks it, whether it was collected,
 * the step the payload uses as its key, and the items it grants.
 */
using System.Collections.Generic;

public class RebateByRechargeRewards
{
    private long targetRechargeAmount;
    private bool rebated;
    private int step;
    public List<RewardItemInfo> rewardItemInfoList = new List<RewardItemInfo>();

    public long TargetRechargeAmount { get { return this.targetRechargeAmount; } set { targetRechargeAmount = value; } }
    public bool Rebated { get { return rebated; } set { rebated = value; } }
    public int Step { get { return step; } set { step = value; } }

	/// <summary>
	/// One granted item: its id string, its count, and whether it shows a special effect.
	/// </summary>
	public class RewardItemInfo
	{
		public string rewardItemId;
		public long rewardItemCount;
        public bool hasSpecialEffect;
	}
}
