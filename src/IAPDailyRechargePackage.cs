/*
 * Models one discounted pack as the server sends it and turns its Hashtable into typed fields and
 * reward tables. Base rewards are read whenever they are present. Subscriber rewards are read only
 * when subscriptions are open and the build runs on one of the listed channels or platforms, so
 * sub_rewards stays null elsewhere. Both reward tables are then reordered by the id lists the
 * server sends alongside them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPDailyRechargePackage
{
    public long internalID;
    public string id;
    public long type;            // package type: 0 -- Mega, 1 -- Super, 2 -- Royal
    public string pay_id;        // code
    public long discount;        
    public long start_time;
    public long end_time;
    public string reward_group_id;
    public string sub_reward_group_id;
    public IAPDailyPackageRewardsInfo rewards;
    public IAPDailyPackageRewardsInfo sub_rewards;

    private const string GOOGLE_CHANEL = "google";

    /// <summary>
    /// Resolves the store product for pay_id through the merged platform table when PaymentManager
    /// enables it, otherwise through the per-platform table; an unknown pay_id yields an empty
    /// string.
    /// </summary>
    public string productId
    {
        get
        {
            if (PaymentManager.Instance.IsOpenConfigMerge)
            {
                string value = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(pay_id);
                return value;
            }
            else
            {
                IAPPlatformInfo iapInfo = ConfigManager.inst.DB_IAPPlatform.Get(Application.platform, pay_id);
                if (iapInfo != null)
                {
                    return iapInfo.product_id;
                }
            }

            return string.Empty;
        }
    }

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "id", ref id);
        DB.DatabaseTools.UpdateData(data, "Internal_ID", ref internalID);
        DB.DatabaseTools.UpdateData(data, "type", ref type);
        DB.DatabaseTools.UpdateData(data, "pay_id", ref pay_id);
        DB.DatabaseTools.UpdateData(data, "start_time", ref start_time);
        DB.DatabaseTools.UpdateData(data, "end_time", ref end_time);
        DB.DatabaseTools.UpdateData(data, "discount", ref discount);
        DB.DatabaseTools.UpdateData(data, "reward_group_id", ref reward_group_id);
        DB.DatabaseTools.UpdateData(data, "sub_reward_group_id", ref sub_reward_group_id);

        if (data.ContainsKey("rewards"))
        {
            // The rewards object is written back to JSON and read again so JsonFx can map it onto
            // the typed rewards class.
            string jsonStr = Utils.Object2Json(data["rewards"]);
            rewards = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<IAPDailyPackageRewardsInfo>(jsonStr);
            ResortRewards(data, rewards, "reward_ids");
        }

        if (SubscriptionSystem.Instance.OpenSubscribe)
        {
            // This is the same check as IsCorrectPlatformOrChannel in the popup, which decides
            // whether sub_rewards is shown and granted.
            if (CustomDefine.GetChannel() == GOOGLE_CHANEL ||
                CustomDefine.IsMJ1Define() ||
                Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (data.ContainsKey("sub_rewards"))
                {
                    string jsonStr = Utils.Object2Json(data["sub_rewards"]);
                    sub_rewards = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<IAPDailyPackageRewardsInfo>(jsonStr);
                    ResortRewards(data, sub_rewards, "sub_reward_ids");
                }
            }
        }
    }

    /// <summary>
    /// follow the server info to resort rewards
    /// </summary>
    /// <param name="data"></param>
    /// <param name="info"></param>
    void ResortRewards(Hashtable data, IAPDailyPackageRewardsInfo info, string key)
    {
        if (data.ContainsKey(key))
        {
            ArrayList ids = data[key] as ArrayList;
            Dictionary<string, int> dicReward = new Dictionary<string, int>();
            for (int i = 0; i < ids.Count; i++)
            {
                if (info.Rewards.ContainsKey(ids[i].ToString()))
                {
                    dicReward.Add(ids[i].ToString(), info.Rewards[ids[i].ToString()]);
                }
            }
            info.Rewards = null;
            info.Rewards = dicReward;
        }
    }

}
