/// <summary>
/// A spell the alliance temple casts on an area of the world map: the size of the square it hits,
/// whether it harms (enemies) or helps (the alliance), whether it is paid for with donations, and
/// the effect shown where it lands.
/// </summary>
public class TempleSkillInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	/// <summary>The side of the square of tiles the spell hits.</summary>
	[Config(Name = "target_area")]
	public int TargetArea;

	/// <summary>0 when the spell is cast without the members' donations.</summary>
	[Config(Name = "need_donation")]
	public int NeedDonation;

	/// <summary>1 for a spell that harms the players it hits, else it helps them.</summary>
	[Config(Name = "is_harmful")]
	public int IsHarmfull;

	/// <summary>The effect played on a tile when the spell has landed there.</summary>
	[Config(Name = "display_effect")]
	public string DisplayEffect;
}
