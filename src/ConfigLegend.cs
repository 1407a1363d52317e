/// <summary>
/// A legend (hero) of the config: its name and portrait.
/// </summary>
public class LegendInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "loc_name_id")]
	public string locNameId;

	[Config(Name = "image")]
	public string image;

	public string Loc_Name
	{
		get { return Utils.XLAT(locNameId); }
	}

	public string ImagePath
	{
		get { return "Texture/Legend/Portrait/" + image; }
	}
}

public class ConfigLegend : ConfigTable<LegendInfo>
{
	/// <summary>
	/// Null for an unknown legend.
	/// </summary>
	public LegendInfo GetLegendInfo(long internalId)
	{
		return GetByInternalID(internalId);
	}
}
