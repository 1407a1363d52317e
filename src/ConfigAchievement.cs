using System.Collections.Generic;

/// <summary>
/// One star of an achievement group: reaching Value on what Formula counts lights star Star of the
/// group and gives ItemCount of item Item_ID; a star may also give a lord item (Lord_Item,
/// LordItemCount).
/// </summary>
public class AchievementInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_id")]
    public long GroupID;

    [Config(Name = "star")]
    public int Star;

    [Config(Name = "formula")]
    public string Formula;

    [Config(Name = "value")]
    public long Value;

    [Config(Name = "item_id")]
    public long Item_ID;

    [Config(Name = "item_count")]
    public int ItemCount;

    [Config(Name = "lord_item")]
    public long Lord_Item;

    [Config(Name = "lord_item_count")]
    public int LordItemCount;
}

/// <summary>
/// An achievement group: its name and description keys, its category and its icon.
/// </summary>
public class AchievementMainInfo
{
    private const string TEXTURE_PATH = "Texture/Achievement/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "category")]
    public string Category;

    [Config(Name = "loc_name")]
    public string LocName;

    [Config(Name = "loc_desc")]
    public string LocDesc;

    [Config(Name = "image")]
    public string image;

    public string ImagePath
    {
        get { return TEXTURE_PATH + image; }
    }
}

public class ConfigAchievement : ConfigTable<AchievementInfo>
{
    public AchievementInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The stars of a group, lowest first.
    /// </summary>
    public List<AchievementInfo> GetGroup(long groupId)
    {
        List<AchievementInfo> stars = GetRows().FindAll(info => info.GroupID == groupId);
        stars.Sort((a, b) => a.Star.CompareTo(b.Star));
        return stars;
    }

    /// <summary>
    /// The next star of info's group, from info's own on, that gives a lord item; null if none does.
    /// </summary>
    public AchievementInfo GetLordItemAchievementInfo(AchievementInfo info)
    {
        return GetGroup(info.GroupID).Find(star => star.Lord_Item > 0 && star.Star >= info.Star);
    }
}

public class ConfigAchievementMain : ConfigTable<AchievementMainInfo>
{
    public AchievementMainInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
