/// <summary>
/// A time-limit event: its name key and picture.
/// </summary>
public class ActivityMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "image")]
    public string image;

    /// <summary>
    /// The description key, read from the loc_description_id column.
    /// </summary>
    [Config(Name = "loc_description_id")]
    public string locDescription;

    /// <summary>
    /// Translated through Utils.XLAT on each read; the raw key stays in locName.
    /// </summary>
    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(locDescription); }
    }
}

public class ConfigActivityMain : ConfigTable<ActivityMainInfo>
{
    /// <summary>
    /// Looks the event up by its internal id.
    /// </summary>
    public ActivityMainInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
