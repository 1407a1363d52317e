using System.Collections.Generic;

/// <summary>
/// A reward of a dice event group: number of item rewardId, or, when isScore is 1, number points.
/// Rank orders the item rewards, highest first.
/// </summary>
public class DiceMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_id")]
    public long groupId;

    [Config(Name = "is_score")]
    public int isScore;

    [Config(Name = "reward_id")]
    public long rewardId;

    [Config(Name = "number")]
    public long number;

    [Config(Name = "rank")]
    public int rank;

    public bool IsScore
    {
        get { return isScore == 1; }
    }
}

public class ConfigDiceMain : ConfigTable<DiceMainInfo>
{
    /// <summary>
    /// All rewards of all groups, in internal id order.
    /// </summary>
    public List<DiceMainInfo> GetDiceMainList()
    {
        return GetRows();
    }
}
