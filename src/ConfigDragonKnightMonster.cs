using System.Collections.Generic;

/// <summary>
/// A monster of the dragon knight's dungeon (a config row): the group of a room it belongs to, its
/// model (type) and its battle attributes.
/// </summary>
public class DragonKnightMonsterInfo : DragonKnightBattleAttributes
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "group_id")]
	public long groupId;

	[Config(Name = "type")]
	public string type;

	[Config(Name = "rebound")]
	public int rebound;
}

public class ConfigDragonKnightMonster : ConfigTable<DragonKnightMonsterInfo>
{
	/// <summary>
	/// The monsters of a room's group, in row order; empty for an unknown group.
	/// </summary>
	public List<DragonKnightMonsterInfo> GetByGroup(long groupId)
	{
		return GetRows().FindAll(info => info.groupId == groupId);
	}
}
