using System.Collections.Generic;

/// <summary>
/// One dragon level (row id "dragon_level_" + level): the experience the dragon has at it, the
/// power boost it gives (a fraction), the skill slots open at it and the rewards reaching it
/// gives.
/// </summary>
public class DragonInfo : DB.DragonInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "exp")]
    public long exp;

    [Config(Name = "level_boost")]
    public float level_boost;

    [Config(Name = "skill_slot")]
    public int skill_slot;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards = new Reward();
}

public class ConfigDragon : ConfigTable<DragonInfo>
{
    private Dictionary<int, DragonInfo> _byLevel = new Dictionary<int, DragonInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byLevel.Clear();
        foreach (DragonInfo info in m_DataByInternalID.Values)
            _byLevel[info.level] = info;
    }

    /// <summary>
    /// By row id; null for an unknown one.
    /// </summary>
    public DragonInfo GetDragonInfo(string id)
    {
        return GetByID(id);
    }

    /// <summary>
    /// Null past the last level.
    /// </summary>
    public DragonInfo GetDragonInfoByLevel(int level)
    {
        DragonInfo info;
        _byLevel.TryGetValue(level, out info);
        return info;
    }
}
