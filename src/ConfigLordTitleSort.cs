/// <summary>
/// The catalogs of the lord titles.
/// </summary>
public class ConfigLordTitleSort : ConfigTable<LordTitleSortInfo>
{
    public LordTitleSortInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
