/*
 * One participant's troops in a battle report, filled by deserializing the report JSON, so the
 * field names are the payload keys: who the participant is and, per unit id, how many marched and
 * how many died, were wounded, survived and were killed, with the power lost. The Calculate methods
 * sum one figure over the units.
 */
using System.Collections.Generic;

public class TroopDetail
{
	public class UnitDetail
	{
		public long count;
		public long dead;
		public long wounded;
		public long survived;
		public long kill;
		public long power_lost;
	}

	public string uid;
	public string name;
	public string acronym;
	public string portrait;
	public string icon;
	public int lord_title;
	public Dictionary<string, UnitDetail> troops;

	/// <summary>
	/// Adds one soldier row per unit, grouped by the unit's class (its Type in the unit table).
	/// Units the table does not know are skipped.
	/// </summary>
	public void SummarizeTroopDetail(ref Dictionary<string, List<SoldierInfo.Data>> troopDetail)
	{
		if (troops == null)
			return;
		foreach (KeyValuePair<string, UnitDetail> pair in troops)
		{
			Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(pair.Key);
			if (info == null || pair.Value == null)
				continue;
			SoldierInfo.Data data = new SoldierInfo.Data();
			data.name = Utils.XLAT(info.Troop_Name_LOC_ID);
			data.icon = info.Troop_ICON;
			data.count = pair.Value.count;
			data.dead = pair.Value.dead;
			data.wounded = pair.Value.wounded;
			data.survived = pair.Value.survived;
			data.kill = pair.Value.kill;
			List<SoldierInfo.Data> list;
			if (!troopDetail.TryGetValue(info.Type, out list))
			{
				list = new List<SoldierInfo.Data>();
				troopDetail.Add(info.Type, list);
			}
			list.Add(data);
		}
	}

	public long CalculateTroop()
	{
		return Sum(unit => unit.count);
	}

	public long CalculateTroopSurvived()
	{
		return Sum(unit => unit.survived);
	}

	public long CalculateTroopWounded()
	{
		return Sum(unit => unit.wounded);
	}

	public long CalculateTroopLost()
	{
		return Sum(unit => unit.dead);
	}

	public long CalculateTroopKill()
	{
		return Sum(unit => unit.kill);
	}

	public long CalculatePowerLost()
	{
		return Sum(unit => unit.power_lost);
	}

	/// <summary>A figure summed over every unit; 0 with no troops.</summary>
	private long Sum(System.Func<UnitDetail, long> figure)
	{
		long total = 0;
		if (troops != null)
			foreach (UnitDetail unit in troops.Values)
				total += figure(unit);
		return total;
	}
}
