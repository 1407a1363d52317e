/// <summary>
/// A kingdom boss (a config row): its level, name and speech keys, and how hard it hits: the
/// damage one of its units deals and how many of its units count in a fight.
/// </summary>
public class KingdomBossStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int BossLevel;

    [Config(Name = "loc_name_id")]
    public string locNameId;

    [Config(Name = "talk")]
    public string talk;

    /// <summary>
    /// The monster type of its model (see ConfigWorldEncounter.GetMonsterPrefabPath).
    /// </summary>
    [Config(Name = "model")]
    public string model;

    [Config(Name = "unit_damage")]
    public long unitDamege;

    [Config(Name = "effective_unit")]
    public long effectiveUnit;

    public string LocalName
    {
        get { return Utils.XLAT(locNameId); }
    }

    /// <summary>
    /// What the boss says in its details.
    /// </summary>
    public string GetTalk()
    {
        return Utils.XLAT(talk);
    }
}
