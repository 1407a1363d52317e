/// <summary>
/// One level of a legend's skill: its name, icon and the benefits it gives at that level.
/// </summary>
public class LegendSkillInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "level")]
	public int Level;

	[Config(Name = "image")]
	public string image;

	[Config(Name = "loc_name_id")]
	public string locNameId;

	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits = new Benefits();

	public string Loc_Name
	{
		get { return Utils.XLAT(locNameId); }
	}

	public string Image
	{
		get { return "Texture/Legend/Skills/" + image; }
	}
}

public class ConfigLegendSkill : ConfigTable<LegendSkillInfo>
{
	/// <summary>
	/// Null for an unknown skill.
	/// </summary>
	public LegendSkillInfo GetSkillInfo(int internalId)
	{
		return GetByInternalID(internalId);
	}
}
