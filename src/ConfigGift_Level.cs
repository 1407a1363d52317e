/// <summary>
/// An alliance gift level and the gift points it needs (gift_level.json).
/// </summary>
public class Gift_Level_Info
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "points")]
    public int Points;
}

public class ConfigGift_Level : ConfigTable<Gift_Level_Info>
{
    /// <summary>
    /// The highest level whose points are reached; 0 below the first level.
    /// </summary>
    public int GetLevelByPoints(long points)
    {
        int level = 0;
        foreach (Gift_Level_Info info in m_DataByInternalID.Values)
        {
            if (info.Points <= points && info.Level > level)
                level = info.Level;
        }
        return level;
    }
}
