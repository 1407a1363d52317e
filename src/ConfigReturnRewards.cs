using System.Collections.Generic;

/// <summary>
/// A reward (items and counts) for a returning player's day-th login.
/// </summary>
public class ReturnLoginRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "day")]
    public int day;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}

/// <summary>
/// A reward (items and counts) for a returning player's daily activity score.
/// </summary>
public class ReturnDailyActiveRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "score")]
    public long score;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}

public class ConfigReturnLoginRewards : ConfigTable<ReturnLoginRewardInfo>
{
    public List<ReturnLoginRewardInfo> GetAllData()
    {
        return GetRows();
    }
}

public class ConfigReturnDailyActiveRewards : ConfigTable<ReturnDailyActiveRewardInfo>
{
    public List<ReturnDailyActiveRewardInfo> GetAllData()
    {
        return GetRows();
    }
}
