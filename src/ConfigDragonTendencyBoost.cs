using System.Collections.Generic;

/// <summary>
/// What a dragon tendency gives: its name, the description of its skill and its icon.
/// </summary>
public class ConfigDragonTendencyBoostInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "tendency")]
    public int tendency;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "skill_desc")]
    public string skillDesc;

    [Config(Name = "image")]
    public string image;

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }

    public string LocalSkillDesc
    {
        get { return Utils.XLAT(skillDesc); }
    }

    public string IconPath
    {
        get { return "Texture/Dragon/" + image; }
    }
}

public class ConfigDragonTendencyBoost : ConfigTable<ConfigDragonTendencyBoostInfo>
{
    /// <summary>
    /// The row of a tendency; null for one the table does not name.
    /// </summary>
    public ConfigDragonTendencyBoostInfo GetData(DB.DragonData.Tendency tendency)
    {
        foreach (ConfigDragonTendencyBoostInfo info in m_DataByInternalID.Values)
        {
            if (info.tendency == (int)tendency)
                return info;
        }
        return null;
    }
}
