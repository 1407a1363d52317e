using System.Collections.Generic;

/// <summary>
/// What an alliance level gives its members: three benefits, each with a name, a description and
/// the value text put into the description.
/// </summary>
public class Alliance_LevelInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "benefit_name_1")]
    public string benefit_name_1;

    [Config(Name = "benefit_des_1")]
    public string benefit_des_1;

    [Config(Name = "benefit_value_des_1")]
    public string benefit_value_des_1;

    [Config(Name = "benefit_name_2")]
    public string benefit_name_2;

    [Config(Name = "benefit_des_2")]
    public string benefit_des_2;

    [Config(Name = "benefit_value_des_2")]
    public string benefit_value_des_2;

    [Config(Name = "benefit_name_3")]
    public string benefit_name_3;

    [Config(Name = "benefit_des_3")]
    public string benefit_des_3;

    [Config(Name = "benefit_value_des_3")]
    public string benefit_value_des_3;
}

public class ConfigAlliance_Level : ConfigTable<Alliance_LevelInfo>
{
    private Dictionary<int, Alliance_LevelInfo> _byLevel = new Dictionary<int, Alliance_LevelInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byLevel.Clear();
        foreach (Alliance_LevelInfo info in m_DataByInternalID.Values)
            _byLevel[info.level] = info;
    }

    /// <summary>
    /// The row of that alliance level, or null.
    /// </summary>
    public Alliance_LevelInfo GetDataByLevel(int level)
    {
        Alliance_LevelInfo info;
        _byLevel.TryGetValue(level, out info);
        return info;
    }
}
