using System.Collections.Generic;

/// <summary>
/// An alliance banner, unlocked at an alliance prestige.
/// </summary>
public class AllianceBannerInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "prestige")]
    public long prestige;
}

public class ConfigAllianceBanner : ConfigTable<AllianceBannerInfo>
{
    public List<AllianceBannerInfo> GetInfoList()
    {
        return GetRows();
    }
}
