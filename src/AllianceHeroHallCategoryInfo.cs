/// <summary>
/// A category of the hall of valor's store and smelter; name is its localization key.
/// </summary>
public class AllianceHeroHallCategoryInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;
}
