/// <summary>
/// A buff granted to a whole kingdom (a config row): the property it raises, by how much (a
/// fraction, e.g. 0.05 for +5%) and its icon.
/// </summary>
public class KingdomBuffInfo
{
    private const string IMAGE_PATH = "Texture/KingdomBuffIcons/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "benefit_id")]
    public long benefitId;

    [Config(Name = "benefit_value")]
    public float benefitValue;

    [Config(Name = "image")]
    public string image;

    public string ImagePath
    {
        get { return IMAGE_PATH + image; }
    }
}

public class ConfigKingdomBuff : ConfigTable<KingdomBuffInfo>
{
    /// <summary>
    /// Null for an unknown buff.
    /// </summary>
    public KingdomBuffInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
