/// <summary>
/// One level of the dragon knight: the dungeon stamina (spirit) he starts a run with at that level
/// and his battle attributes, before his bonuses.
/// </summary>
public class DragonKnightLevelInfo : DragonKnightBattleAttributes
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "level")]
	public int level;

	[Config(Name = "dungeon_stamina")]
	public int dungeonStamina;
}

public class ConfigDragonKnightLevel : ConfigTable<DragonKnightLevelInfo>
{
	/// <summary>
	/// The row of a knight level; null for a level the table does not have.
	/// </summary>
	public DragonKnightLevelInfo GetByLevel(int level)
	{
		return GetRows().Find(info => info.level == level);
	}
}
