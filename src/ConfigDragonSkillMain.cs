using System.Collections.Generic;

/// <summary>
/// One level of a dragon skill: its skill group, its level and the dragon level it needs.
/// </summary>
public class ConfigDragonSkillMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_id")]
    public long group_id;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "req_dragon_level")]
    public int req_dragon_level;
}

public class ConfigDragonSkillMain : ConfigTable<ConfigDragonSkillMainInfo>
{
    private List<ConfigDragonSkillMainInfo> _dragonSkills = new List<ConfigDragonSkillMainInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _dragonSkills = GetRows();
    }

    /// <summary>
    /// Every skill level, in internal id order.
    /// </summary>
    public List<ConfigDragonSkillMainInfo> DragonSkills
    {
        get { return _dragonSkills; }
    }

    /// <summary>
    /// Null for an unknown skill.
    /// </summary>
    public ConfigDragonSkillMainInfo GetSkillMainInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The level of the skill group that a dragon of that level has: the highest one it is old
    /// enough for; null while the group is still locked.
    /// </summary>
    public ConfigDragonSkillMainInfo GetSkillByGroup(long groupId, int dragonLevel)
    {
        ConfigDragonSkillMainInfo found = null;
        foreach (ConfigDragonSkillMainInfo info in _dragonSkills)
        {
            if (info.group_id == groupId && info.req_dragon_level <= dragonLevel && (found == null || info.level > found.level))
                found = info;
        }
        return found;
    }
}
