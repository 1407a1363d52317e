/// <summary>
/// The spells of the alliance temple (TempleSkillInfo), looked up by internal id, the id the
/// alliance magic records and the cast request carry as config_id.
/// </summary>
public class ConfigTempleSkill : ConfigTable<TempleSkillInfo>
{
    public TempleSkillInfo GetById(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
