/// <summary>
/// A buff a dragon knight talent puts on in battle (dragon_knight_talent_buff.json): the benefits
/// it gives while it lasts.
/// </summary>
public class DragonKnightTalentBuffInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits Benefit = new Benefits();
}

public class ConfigDragonKnightTalentBuff : ConfigTable<DragonKnightTalentBuffInfo>
{
    public DragonKnightTalentBuffInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
