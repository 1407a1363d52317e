/// <summary>
/// A round (stage) of a time-limit event: the event it belongs to (ActivityMainID, an internal id
/// of the event table) and the round's name key.
/// </summary>
public class ActivityMainSubInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "activity_main_id")]
    public long ActivityMainID;

    [Config(Name = "loc_name")]
    public string locName;

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }
}

public class ConfigActivityMainSub : ConfigTable<ActivityMainSubInfo>
{
    public ActivityMainSubInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
