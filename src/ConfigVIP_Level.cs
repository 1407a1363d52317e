/// <summary>
/// A VIP level and the VIP points it needs.
/// </summary>
public class VIP_Level_Info
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "points")]
    public int Points;
}

public class ConfigVIP_Level : ConfigTable<VIP_Level_Info>
{
    /// <summary>
    /// The highest level whose points are reached, or null below the first level.
    /// </summary>
    public VIP_Level_Info VIPInfoForPoints(int points)
    {
        VIP_Level_Info result = null;
        foreach (VIP_Level_Info info in m_DataByInternalID.Values)
        {
            if (info.Points <= points && (result == null || info.Level > result.Level))
                result = info;
        }
        return result;
    }
}
