using System.Collections;

/// <summary>
/// One hero a summon or a hero card gave: the parliament hero's id, and whether the player did
/// not have it before.
/// </summary>
public class HeroRecruitPayloadData
{
	public long heroId;
	public bool isNew;

	public void Decode(Hashtable data)
	{
		DB.DatabaseTools.UpdateData(data, ServerConst.str_hero_id, ref heroId);
		DB.DatabaseTools.UpdateData(data, "is_new", ref isNew);
	}
}
