/*
 * Holds a deserialized battle report and sums defender troop figures over lists of troop details.
 * Each Calculate method loops over the list and adds one per-detail figure, so passing a null list
 * throws.
 */
using System.Collections.Generic;

public class FallenKnightReportContent
{
	public string k;
	public string x;
	public string y;
	public bool is_attacker;
	public string winner_uid;
	public KnightData attacker;
	public TroopLeader defender;
	public List<TroopDetail> defender_troop_detail;
	public Dictionary<string, long> npc_score;
	public Dictionary<string, string> kill_rate;

	public bool IsWinner()
	{
		// True when winner_uid equals the defender's uid.
		return winner_uid == defender.uid;
	}

	/// <summary>
	/// Adds one entry per troop detail, keyed by its name. A null list leaves the dictionary
	/// unchanged. Dictionary.Add throws if two details share a name or the name is already present.
	/// </summary>
	public void SummarizeAllTroopDetail(List<TroopDetail> tds, ref Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allmytroopdetail)
	{
		if (tds == null)
			return;

		foreach (TroopDetail td in tds)
		{
			Dictionary<string, List<SoldierInfo.Data>> troopDetail = new Dictionary<string, List<SoldierInfo.Data>>();
			td.SummarizeTroopDetail(ref troopDetail);
			allmytroopdetail.Add(td.name, troopDetail);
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
	/// Sums lost plus wounded troops for each detail.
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
