/// <summary>
/// A catalog the lord titles are listed under (a config row); the titles name theirs by internal
/// id (sort_id).
/// </summary>
public class LordTitleSortInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name_id")]
    public string locNameId;

    public string LocName
    {
        get { return Utils.XLAT(locNameId); }
    }
}
