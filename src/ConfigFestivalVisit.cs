/// <summary>
/// A festival visit point on the world map (a config row, looked up by the tile's resource id):
/// the monster type shown on it, the item one visit costs, its name and description keys and the
/// names and pictures of the five rewards it shows.
/// </summary>
public class FestivalVisitInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type")]
    public string type;

    [Config(Name = "item_cost_id")]
    public long itemCostId;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "loc_description")]
    public string locDescription;

    [Config(Name = "reward_display_name_1")]
    public string reward_display_name_1;

    [Config(Name = "reward_display_name_2")]
    public string reward_display_name_2;

    [Config(Name = "reward_display_name_3")]
    public string reward_display_name_3;

    [Config(Name = "reward_display_name_4")]
    public string reward_display_name_4;

    [Config(Name = "reward_display_name_5")]
    public string reward_display_name_5;

    [Config(Name = "reward_display_image_1")]
    public string reward_display_image_1;

    [Config(Name = "reward_display_image_2")]
    public string reward_display_image_2;

    [Config(Name = "reward_display_image_3")]
    public string reward_display_image_3;

    [Config(Name = "reward_display_image_4")]
    public string reward_display_image_4;

    [Config(Name = "reward_display_image_5")]
    public string reward_display_image_5;

    public string LOC_Name
    {
        get { return Utils.XLAT(locName); }
    }

    public string LOC_Description
    {
        get { return Utils.XLAT(locDescription); }
    }
}

public class ConfigFestivalVisit : ConfigTable<FestivalVisitInfo>
{
    /// <summary>
    /// Null for an unknown visit point.
    /// </summary>
    public FestivalVisitInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
