using System.Collections.Generic;

/// <summary>
/// One trial group of the Merlin trials: the sprite of its monster type and the days of the week
/// (1 = Monday ... 7 = Sunday, server time) on which its battles can be challenged.
/// </summary>
public class MerlinTrialsGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type_icon")]
    public string typeIcon;

    [Config(Name = "open_day")]
    public List<int> openDay;

    public string TypeIconPath
    {
        get { return typeIcon; }
    }
}

public class ConfigMerlinTrialsGroup : ConfigTable<MerlinTrialsGroupInfo>
{
    /// <summary>
    /// Null for an unknown group.
    /// </summary>
    public MerlinTrialsGroupInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
