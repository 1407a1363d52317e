using System.Collections.Generic;

/// <summary>
/// A reward of the abyss event for a collected score of NumReq.
/// </summary>
public class AbyssCollectRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "num_req")]
    public long NumReq;
}

/// <summary>
/// The gold the times-th use of an abyss action costs.
/// </summary>
public class AbyssCostInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "times")]
    public int times;

    [Config(Name = "cost")]
    public long cost;
}

public class ConfigAbyssCollectReward : ConfigTable<AbyssCollectRewardInfo>
{
    public List<AbyssCollectRewardInfo> AllCollectRewardInfo
    {
        get { return GetRows(); }
    }
}

/// <summary>
/// Costs by use: the row for that use, or past the last row the last row's cost; 0 when the table
/// is empty.
/// </summary>
public class ConfigAbyssCost : ConfigTable<AbyssCostInfo>
{
    public long GetCost(long times)
    {
        AbyssCostInfo last = null;
        foreach (AbyssCostInfo info in m_DataByInternalID.Values)
        {
            if (info.times == times)
                return info.cost;
            if (last == null || info.times > last.times)
                last = info;
        }
        return last != null && times > last.times ? last.cost : 0;
    }
}
