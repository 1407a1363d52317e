/// <summary>
/// The categories of the hall of valor's store and smelter; the goods name theirs by internal id.
/// </summary>
public class ConfigAllianceHeroHallCategory : ConfigTable<AllianceHeroHallCategoryInfo>
{
    public AllianceHeroHallCategoryInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
