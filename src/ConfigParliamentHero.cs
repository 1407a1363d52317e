/// <summary>
/// A parliament hero (legend): its name key, the parliament position it can hold
/// (ParliamentPosition, an id of the parliament table) and its kind of position (positionType).
/// </summary>
public class ParliamentHeroInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "parliament_position")]
    public int ParliamentPosition;

    [Config(Name = "position_type")]
    public int positionType;

    public string Name
    {
        get { return Utils.XLAT(name); }
    }
}

public class ConfigParliamentHero : ConfigTable<ParliamentHeroInfo>
{
    public ParliamentHeroInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
