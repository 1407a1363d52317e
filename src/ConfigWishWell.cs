using System.Collections.Generic;

/// <summary>
/// One wish well level: the resources one wish gives and the free wishes a day.
/// </summary>
public class WishWellData
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "food")]
    public long Food;

    [Config(Name = "wood")]
    public long Wood;

    [Config(Name = "ore")]
    public long Ore;

    [Config(Name = "silver")]
    public long Silver;

    [Config(Name = "free_gem")]
    public int FreeGem;
}

public class ConfigWishWell : ConfigTable<WishWellData>
{
    /// <summary>
    /// Null when the well has no such level.
    /// </summary>
    public WishWellData GetWishWellDataByLevel(int level)
    {
        foreach (WishWellData data in m_DataByInternalID.Values)
        {
            if (data.Level == level)
                return data;
        }
        return null;
    }
}
