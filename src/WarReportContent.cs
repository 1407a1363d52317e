/*
 * The body of a war report, deserialized from JSON: the two sides' lords, each side's troop
 * details, the winner and the dragon's gains. The Calculate methods sum one figure over a list of
 * troop details; IsAttacker tells whether the reading player was the attacker.
 */
using System.Collections.Generic;

public class WarReportContent
{
	public class DragonAttr
	{
		public string lord_exp;
		public string dragon_exp;
		public string light;
		public string dark;
	}

	public string k;
	public string x;
	public string y;
	public bool is_attacker;
	public string winner_uid;
	public TroopLeader attacker;
	public TroopLeader defender;
	public List<TroopDetail> attacker_troop_detail;
	public List<TroopDetail> defender_troop_detail;
	public DragonAttr dragon_attr;

	/// <summary>
	/// True when the attacker won.
	/// </summary>
	public bool IsWinner()
	{
		return winner_uid == attacker.uid;
	}

	public bool IsAttacker()
	{
		return is_attacker;
	}

	/// <summary>
	/// Adds one entry per troop detail, keyed by its name. A null list leaves the dictionary
	/// unchanged.
	/// </summary>
	public void SummarizeAllTroopDetail(List<TroopDetail> tds, ref Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> alltroopdetail)
	{
		if (tds == null)
			return;
		foreach (TroopDetail td in tds)
		{
			Dictionary<string, List<SoldierInfo.Data>> troopDetail = new Dictionary<string, List<SoldierInfo.Data>>();
			td.SummarizeTroopDetail(ref troopDetail);
			alltroopdetail[td.name] = troopDetail;
		}
	}

	public long CalculateAllTroop(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculateTroop();
		return total;
	}

	public long CalculateAllTroopSurvive(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculateTroopSurvived();
		return total;
	}

	public long CalculateAllTroopWound(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculateTroopWounded();
		return total;
	}

	/// <summary>
	/// Lost plus wounded troops.
	/// </summary>
	public long CalculateAllTroopNotGood(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
		{
			total += td.CalculateTroopLost();
			total += td.CalculateTroopWounded();
		}
		return total;
	}

	public long CalculateAllTroopLost(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculateTroopLost();
		return total;
	}

	public long CalculateAllTroopKill(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculateTroopKill();
		return total;
	}

	public long CalculateAllPowerLost(List<TroopDetail> tds)
	{
		long total = 0L;
		foreach (TroopDetail td in tds)
			total += td.CalculatePowerLost();
		return total;
	}
}
