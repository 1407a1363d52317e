using System.Collections.Generic;

/// <summary>
/// A reward of the recall event for recalling Number players.
/// </summary>
public class GloryCallbackNumerRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "number")]
    public int Number;
}

/// <summary>
/// A reward of the recall event for reaching ActiveScore activity points.
/// </summary>
public class GloryCallbackActiveRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "active_score")]
    public long ActiveScore;
}

public class ConfigCallbackNumberReward : ConfigTable<GloryCallbackNumerRewardInfo>
{
    public List<GloryCallbackNumerRewardInfo> GetTotalData()
    {
        return GetRows();
    }
}

public class ConfigCallbackActiveReward : ConfigTable<GloryCallbackActiveRewardInfo>
{
    public List<GloryCallbackActiveRewardInfo> GetTotalData()
    {
        return GetRows();
    }
}
