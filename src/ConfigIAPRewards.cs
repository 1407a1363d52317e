/*
 * Maps a reward group id to its Reward, filled by Reward's own custom parse. GetRewards passes
 * that Reward's value pairs straight through, and the table finds groups by id.
 */
using System.Collections.Generic;

/// <summary>
/// A reward group given with a store package.
/// </summary>
public class IAPRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards = new Reward();

    public List<Reward.RewardsValuePair> GetRewards()
    {
        return Rewards.GetRewards();
    }
}

public class ConfigIAPRewards : ConfigTable<IAPRewardInfo>
{
    public IAPRewardInfo Get(string id)
    {
        return GetByID(id);
    }
}
