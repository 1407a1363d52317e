using System.Collections.Generic;

/// <summary>
/// A node of a dragon knight talent tree: which tree (from 1) and where it sits in it (tier is the
/// column, row the line).
/// </summary>
public class DragonKnightTalentTreeInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "tree")]
	public int tree;

	[Config(Name = "tier")]
	public int tier;

	[Config(Name = "row")]
	public int row;
}

public class ConfigDragonKnightTalentTree : ConfigTable<DragonKnightTalentTreeInfo>
{
	/// <summary>
	/// Null for an unknown node.
	/// </summary>
	public DragonKnightTalentTreeInfo GetTalentTreeInfo(long internalId)
	{
		return GetByInternalID(internalId);
	}

	/// <summary>
	/// The nodes of one tree, in internal id order.
	/// </summary>
	public List<DragonKnightTalentTreeInfo> GetTalentsByTreeIndex(int tree)
	{
		return GetRows().FindAll(info => info.tree == tree);
	}
}
