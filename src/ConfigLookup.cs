using System.Collections.Generic;

/// <summary>
/// How a thing named by a key (e.g. a resource type's lowercase name) is shown: its image and its
/// localized name.
/// </summary>
public class LookupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "image")]
    public string Image;

    [Config(Name = "loc_name")]
    public string LocName;

    public string Name
    {
        get { return Utils.XLAT(LocName); }
    }
}

public class ConfigLookup : ConfigTable<LookupInfo>
{
    public bool Contains(string id)
    {
        return id != null && m_DataByID.ContainsKey(id);
    }

    /// <summary>
    /// The row of a key; null when there is none.
    /// </summary>
    public LookupInfo this[string id]
    {
        get { return GetByID(id); }
    }
}
