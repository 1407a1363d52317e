/// <summary>
/// A way to earn celebration score (a config row); Description is its localized text.
/// </summary>
public class ValhallaAllianceCelebrationScoreInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_description_id")]
    public string Loc_Description_Id;

    public string Description
    {
        get { return Utils.XLAT(Loc_Description_Id); }
    }
}
