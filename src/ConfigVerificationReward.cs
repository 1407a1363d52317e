using System.Collections.Generic;

/// <summary>
/// The rewards for verifying the account; every row adds its rewards to the total.
/// </summary>
public class VerificationRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards = new Reward();
}

public class ConfigVerificationReward : ConfigTable<VerificationRewardInfo>
{
    /// <summary>
    /// Item internal id to the count of all rows together; a new dictionary on each call.
    /// </summary>
    public Dictionary<long, int> GetTotalRewards()
    {
        Dictionary<long, int> totals = new Dictionary<long, int>();
        List<VerificationRewardInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            List<Reward.RewardsValuePair> rewards = rows[i].rewards.GetRewards();
            for (int j = 0; j < rewards.Count; j++)
            {
                int count;
                totals.TryGetValue(rewards[j].internalID, out count);
                totals[rewards[j].internalID] = count + rewards[j].value;
            }
        }
        return totals;
    }

    /// <summary>
    /// The rewarded items, each once, in row order.
    /// </summary>
    public List<long> GetTotalItems()
    {
        List<long> items = new List<long>();
        List<VerificationRewardInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            List<Reward.RewardsValuePair> rewards = rows[i].rewards.GetRewards();
            for (int j = 0; j < rewards.Count; j++)
            {
                if (!items.Contains(rewards[j].internalID))
                    items.Add(rewards[j].internalID);
            }
        }
        return items;
    }
}
