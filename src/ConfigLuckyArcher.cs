using System.Collections.Generic;

/// <summary>
/// What the step-th shot of the lucky archer costs in arrows; the id is the step ("1", "2", ...).
/// </summary>
public class LuckyArcherStepCostInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "cost")]
    public int cost;
}

/// <summary>
/// A reward group the player can pick for the lucky archer; groups with weight 0 are not offered.
/// </summary>
public class LuckyArcherGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_name")]
    public string GroupName;

    [Config(Name = "group_weight")]
    public int groupWeight;
}

public class ConfigLuckyArcherStepCost : ConfigTable<LuckyArcherStepCostInfo>
{
    public LuckyArcherStepCostInfo Get(string id)
    {
        return GetByID(id);
    }
}

public class ConfigLuckyArcherGroup : ConfigTable<LuckyArcherGroupInfo>
{
    public List<LuckyArcherGroupInfo> GetLuckyArcherGroupInfoList()
    {
        return GetRows();
    }
}
