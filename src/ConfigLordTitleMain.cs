using System.Collections.Generic;

/// <summary>
/// One lord title: its name and description keys, the catalog it is listed under (sort_id), its
/// quality and list order, the icon shown for it and the frame it puts on the owner's portrait,
/// the benefits it gives while active and how long it lasts once unlocked (duration in seconds,
/// 0 = for ever). display 1 lists it even before the player can get it; link is the in-game link
/// (see LinkerHub) to where it is obtained.
/// </summary>
public class LordTitleMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "sort_id")]
    public long sortId;

    [Config(Name = "loc_name_id")]
    public string locNameId;

    [Config(Name = "loc_description_id")]
    public string locDescriptionId;

    [Config(Name = "quality")]
    public int quality;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "display")]
    public int display;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "avator_frame")]
    public string avatorFrame;

    [Config(Name = "duration")]
    public long duration;

    [Config(Name = "link")]
    public string link;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    public string LocName
    {
        get { return Utils.XLAT(locNameId); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(locDescriptionId); }
    }

    public string AvatorIconPath
    {
        get { return "Texture/LordTitle/" + icon; }
    }

    public string AvatorFramePath
    {
        get { return "Texture/LordTitle/" + avatorFrame; }
    }
}

public class ConfigLordTitleMain : ConfigTable<LordTitleMainInfo>
{
    public LordTitleMainInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The titles listed under a catalog, in internal id order.
    /// </summary>
    public List<LordTitleMainInfo> GetInfoListBySortId(long sortId)
    {
        return GetRows().FindAll(info => info.sortId == sortId);
    }
}
