/// <summary>
/// An item the dragon knight finds and uses inside the dungeon (his temporary items): its name,
/// description and icon.
/// </summary>
public class DragonKnightItemInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "image")]
	public string image;

	[Config(Name = "loc_name_id")]
	public string locNameId;

	[Config(Name = "loc_description_id")]
	public string locDescriptionId;

	public string LocName
	{
		get { return Utils.XLAT(locNameId); }
	}

	public string LocDesc
	{
		get { return Utils.XLAT(locDescriptionId); }
	}

	public string ImagePath
	{
		get { return "Texture/ItemIcons/" + image; }
	}
}

public class ConfigDragonKnightItem : ConfigTable<DragonKnightItemInfo>
{
	/// <summary>
	/// Null for an unknown item.
	/// </summary>
	public DragonKnightItemInfo Get(long internalId)
	{
		return GetByInternalID(internalId);
	}
}
