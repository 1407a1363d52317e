/*
 * A lazily created singleton holding the recharge-rebate event: its time window, the player's
 * recharged total, and the reward tiers keyed by step. Decode parses server hashtables into tiers
 * and marks collected steps. Data reaches it from the initial request in RequestServerData and
 * from "payment_return" pushes. Only pushes raise OnRebateDataChanged. Initialize must be called
 * to request data and subscribe to pushes, and Dispose unsubscribes. UI code reads tiers through
 * RebateRewardsList, which sorts by step on each read.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DB;

public class RebateByRechargePayload
{
    private long startTime;
    private long endTime;
    private long rechargedAmount;
    private static RebateByRechargePayload instance = null;
    private List<RebateByRechargeRewards> rebateRewardsList = new List<RebateByRechargeRewards>();

    /// <summary>
    /// 返利被领取之后的回调
    /// </summary>
    public event Action OnRebateDataChanged;

    public long StartTime { get { return startTime; } }
    public long EndTime { get { return endTime; } }
    public long RechargedAmount { get { return rechargedAmount; } }
    /// <summary>
    /// Sorts the stored list in place on every read and returns that same list, not a copy. Callers
    /// that read it repeatedly re-sort each time.
    /// </summary>
    public List<RebateByRechargeRewards> RebateRewardsList
    {
        get
        {
            rebateRewardsList.Sort(SortByStep);

            return rebateRewardsList;
        }
    }

    /// <summary>
    /// Replaces any tier with the same Step. The new tier is appended, and order is restored by the
    /// sort on read.
    /// </summary>
    private void AddRebateReward(RebateByRechargeRewards rrr)
    {
        RebateByRechargeRewards r = rebateRewardsList.Find(x => x.Step == rrr.Step);
        if (r != null)
            rebateRewardsList.Remove(r);
        rebateRewardsList.Add(rrr);
    }

    /// <summary>
    /// 获取可领取礼物总数
    /// </summary>
    public int CanCollectTotalCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < rebateRewardsList.Count; i++)
            {
                RebateByRechargeRewards r = rebateRewardsList[i];
                if (rechargedAmount >= r.TargetRechargeAmount && !r.Rebated)
                {
                    ++count;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// 返利单例模式
    /// </summary>
    /// <value>The instance.</value>
    public static RebateByRechargePayload Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RebateByRechargePayload();
            }
            return instance;
        }
    }

    /// <summary>
    /// HUD显示的条件
    /// </summary>
    public bool CanShowRebateHUD
    {
        get
        {
            return NetServerTime.inst.ServerTimestamp >= startTime && NetServerTime.inst.ServerTimestamp < endTime;
        }
    }

    /// <summary>
    /// Decode
    /// </summary>
    /// <param name="data">Data.</param>
    public void Decode(Hashtable data)
    {
        Hashtable rawData1 = new Hashtable();
        Hashtable rawData2 = new Hashtable();
        Hashtable payment_return_info = new Hashtable();
        ArrayList has_gain_rewards_arr = new ArrayList();
        // Data with neither "ret" nor "user_payment_return_info" sets endTime to -1. That fails
        // the HUD window check for any non-negative server time.
        if (data == null || (data["ret"] == null && data["user_payment_return_info"] == null))
        {
            endTime = -1;
        }

        // Every decode zeroes rechargedAmount and clears all Rebated flags. A payload without user
        // info therefore reports nothing recharged and nothing collected. Tiers themselves are
        // kept and only replaced by step.
        ResetRewardsData();

        #region payment_return

        // 返利内容
        if (data != null && data.ContainsKey("payment_return_info"))
        {
            DatabaseTools.CheckAndParseOrgData(data["payment_return_info"], out payment_return_info);
            if (payment_return_info != null)
            {
                DatabaseTools.UpdateData(payment_return_info, "start", ref startTime);
                DatabaseTools.UpdateData(payment_return_info, "end", ref endTime);

                // 返利内容中奖励值的详细内容
                DatabaseTools.CheckAndParseOrgData(payment_return_info["rewards"], out rawData1);
                if (rawData1 != null && rawData1.Count > 0)
                {
                    Hashtable temp = new Hashtable();
                    ArrayList arr = new ArrayList();
                    long target_value = 0;
                    int step = 0;
                    long item_amount = 0;
                    long shine = 0;
                    string itemId = string.Empty;

                    // Keys of "rewards" are step numbers as strings. Each value is a tier table
                    // holding "payment_amount" and its own "rewards" array.
                    IEnumerator enu1 = rawData1.Keys.GetEnumerator();
                    while (enu1.MoveNext())
                    {
                        if (temp != null)
                            temp.Clear();
                        DatabaseTools.CheckAndParseOrgData(rawData1[enu1.Current.ToString()], out temp);

                        if (temp != null && temp.Count > 0)
                        {
                            if (arr != null)
                                arr.Clear();
                            DatabaseTools.UpdateData(temp, "payment_amount", ref target_value);
                            DatabaseTools.CheckAndParseOrgData(temp["rewards"], out arr);

                            RebateByRechargeRewards rewards = new RebateByRechargeRewards();
                            // A negative amount leaves the target at its default of 0.
                            if (target_value >= 0)
                            {
                                rewards.TargetRechargeAmount = target_value;
                            }
                            // A key that fails to parse yields step 0.
                            Int32.TryParse(enu1.Current.ToString(), out step);
                            rewards.Step = step;

                            if (arr != null)
                            {
                                for (int j = 0; j < arr.Count; ++j)
                                {
                                    // Each array element maps item ids to tables with
                                    // "item_amount" and "shine". A shine value of 1 sets the
                                    // special-effect flag.
                                    Hashtable itemInfo = arr[j] as Hashtable;
                                    if (itemInfo != null)
                                    {
                                        IEnumerator enu2 = itemInfo.Keys.GetEnumerator();
                                        while (enu2.MoveNext())
                                        {
                                            RebateByRechargeRewards.RewardItemInfo rewardItem = new RebateByRechargeRewards.RewardItemInfo();
                                            itemId = enu2.Current.ToString();
                                            DatabaseTools.UpdateData(itemInfo[itemId] as Hashtable, "item_amount", ref item_amount);
                                            DatabaseTools.UpdateData(itemInfo[itemId] as Hashtable, "shine", ref shine);
                                            rewardItem.rewardItemId = itemId;
                                            rewardItem.rewardItemCount = item_amount;
                                            rewardItem.hasSpecialEffect = shine == 1;
                                            rewards.rewardItemInfoList.Add(rewardItem);
                                        }
                                    }
                                }
                            }
                            AddRebateReward(rewards);
                        }
                    }
                }
            }
        }

        #endregion

        #region user_payment_return_info

        if (data != null && data.ContainsKey("user_payment_return_info"))
        {
            DatabaseTools.CheckAndParseOrgData(data["user_payment_return_info"], out rawData2);
            if (rawData2 != null)
            {
                DatabaseTools.UpdateData(rawData2, "total_payment", ref rechargedAmount);
                // "has_gain_rewards" lists the steps already collected.
                DatabaseTools.CheckAndParseOrgData(rawData2["has_gain_rewards"], out has_gain_rewards_arr);

                // 更新返利内容中已经领取的Map状态
                UpdateRewardsData(has_gain_rewards_arr);
            }
        }

        #endregion
    }

    /// <summary>
    /// 更新返利内容中已经领取的Map状态
    /// </summary>
    /// <param name="collectedRewards"></param>
    private void UpdateRewardsData(ArrayList collectedRewards)
    {
        if (collectedRewards != null)
        {
            for (int i = 0; i < collectedRewards.Count; ++i)
            {
                int step = 0;
                Int32.TryParse(collectedRewards[i].ToString(), out step);
                RebateByRechargeRewards rewards = rebateRewardsList.Find(x => x.Step == step);
                if (rewards != null)
                {
                    rewards.Rebated = true;
                    AddRebateReward(rewards);
                }
            }
        }
    }

    private void ResetRewardsData()
    {
        rechargedAmount = 0;

        if (rebateRewardsList != null)
        {
            for (int i = 0; i < rebateRewardsList.Count; ++i)
            {
                rebateRewardsList[i].Rebated = false;
            }
        }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public void Initialize()
    {
        // 向server请求返利信息
        RequestServerData(null);

        // Pushes on "payment_return" are handled by OnPushRebateSuccess until Dispose removes the
        // handler.
        MessageHub.inst.GetPortByAction("payment_return").AddEvent(OnPushRebateSuccess);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("payment_return").RemoveEvent(OnPushRebateSuccess);
    }

    public void RequestServerData(Action<bool, object> callback)
    {
        // The callback runs whether or not the request succeeded. Decode runs only on success.
        MessageHub.inst.GetPortByAction("PaymentReturn:getPaymentReturnInfo").SendLoader(null, (ret, data) =>
        {
            if (ret)
            {
                Decode(data as Hashtable);
            }

            if (callback != null)
            {
                callback(ret, data);
            }
        }, false, false);
    }

    /// <summary>
    /// A push is decoded first so listeners see the new state when the event fires.
    /// </summary>
    private void OnPushRebateSuccess(object result)
    {
        Decode(result as Hashtable);

        if (OnRebateDataChanged != null)
        {
            OnRebateDataChanged();
        }
    }

    /// <summary>
    /// Ascending by Step.
    /// </summary>
    public int SortByStep(RebateByRechargeRewards a, RebateByRechargeRewards b)
    {
        return a.Step.CompareTo(b.Step);
    }
}
