using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The reply of a hero summon or hero card ("heroes": the heroes given, in order).
/// </summary>
public class HeroRecruitPayload
{
	private List<HeroRecruitPayloadData> _heroes;

	public void Initialize(object data)
	{
		_heroes = null;
		Hashtable table = data as Hashtable;
		ArrayList rows = table == null ? null : table["heroes"] as ArrayList;
		if (rows == null)
		{
			return;
		}
		_heroes = new List<HeroRecruitPayloadData>();
		for (int i = 0; i < rows.Count; i++)
		{
			Hashtable row = rows[i] as Hashtable;
			if (row != null)
			{
				HeroRecruitPayloadData hero = new HeroRecruitPayloadData();
				hero.Decode(row);
				_heroes.Add(hero);
			}
		}
	}

	/// <summary>The heroes of the reply; null when the reply named none.</summary>
	public List<HeroRecruitPayloadData> GetPayloadData()
	{
		return _heroes != null && _heroes.Count > 0 ? _heroes : null;
	}
}
