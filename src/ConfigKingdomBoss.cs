/// <summary>
/// The kingdom bosses; a boss on the map and the reports name theirs by internal id.
/// </summary>
public class ConfigKingdomBoss : ConfigTable<KingdomBossStaticInfo>
{
    public KingdomBossStaticInfo GetItem(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
