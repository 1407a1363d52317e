/// <summary>
/// A kind of hero summon (its id is the summon type): while its activity runs (until
/// activityEndTime, a date text), its guaranteed summon gives activityHero (an internal id of the
/// parliament hero table).
/// </summary>
public class ParliamentHeroSummonGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "activity_hero")]
    public long activityHero;

    [Config(Name = "activity_end_time")]
    public string activityEndTime;
}

public class ConfigParliamentHeroSummonGroup : ConfigTable<ParliamentHeroSummonGroupInfo>
{
    /// <summary>
    /// The row of a summon type; null when there is none.
    /// </summary>
    public ParliamentHeroSummonGroupInfo Get(string id)
    {
        return GetByID(id);
    }
}
