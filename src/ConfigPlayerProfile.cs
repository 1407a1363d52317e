using System.Collections.Generic;

/// <summary>
/// A line of the player profile's details: the value under its ID in the server's profile reply
/// (or its own content), listed in its category in oder order.
/// </summary>
public class ConfigPlayerProfileInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "category")]
    public string category;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "oder")]
    public int oder;

    [Config(Name = "content")]
    public string content;

    public string Name
    {
        get { return Utils.XLAT(name); }
    }

    public string DisplayContent
    {
        get { return Utils.XLAT(content); }
    }
}

public class ConfigPlayerProfile : ConfigTable<ConfigPlayerProfileInfo>
{
    /// <summary>
    /// The lines of a category, in table order; empty for an unknown category.
    /// </summary>
    public List<ConfigPlayerProfileInfo> GetPlayerProfileInfoByCategory(string category)
    {
        List<ConfigPlayerProfileInfo> result = new List<ConfigPlayerProfileInfo>();
        foreach (ConfigPlayerProfileInfo info in GetRows())
        {
            if (info.category == category)
                result.Add(info);
        }
        return result;
    }
}
