/// <summary>
/// An active skill of the dragon knight outside battle: the talent it belongs to (talent_id, a
/// dragon knight talent's internal id).
/// </summary>
public class DragonKnightTalentActiveInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "talent_id")]
	public long talentId;
}

public class ConfigDragonKnightTalentActive : ConfigTable<DragonKnightTalentActiveInfo>
{
	/// <summary>
	/// Null when there is no such skill.
	/// </summary>
	public DragonKnightTalentActiveInfo GetItem(long internalId)
	{
		return GetByInternalID(internalId);
	}
}
