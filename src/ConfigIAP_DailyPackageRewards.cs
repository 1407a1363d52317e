/*
 * Holds the daily bundle reward table, using the same two-lookup shape as the daily bundle table,
 * keyed by string id and by internal id. Each record maps reward keys to amounts, and GetRewards
 * turns the keys into numeric item ids in the shared Reward.RewardsValuePair form.
 */
using System.Collections.Generic;
using System.Collections;
using DB;

public class IAPDailyPackageRewardsInfo
{
	public long Internal_ID;
	
	[Config(Name = "id")]
	public string id;

	[Config(Name = "Rewards")]
	public Dictionary<string, int> Rewards = new Dictionary<string, int>();

	/// <summary>
	/// Builds a new list on each call, in dictionary enumeration order. Each key is converted to a
	/// long item id by DatabaseTools.UpdateData, starting from 0.
	/// </summary>
	public List<Reward.RewardsValuePair> GetRewards()
	{
		List<Reward.RewardsValuePair> rewards = new List<Reward.RewardsValuePair>();
		foreach (var pair in Rewards)
		{
			long internalID = 0;
			DatabaseTools.UpdateData(pair.Key, ref internalID);

			rewards.Add(new Reward.RewardsValuePair(internalID, pair.Value));
		}
		return rewards;
	}
}

public class ConfigIAP_DailyPackageRewards
{
	Dictionary<string, IAPDailyPackageRewardsInfo> m_DataByID;
	Dictionary<long, IAPDailyPackageRewardsInfo> m_DataByInternalID;

	public void BuildDB(object result)
	{
		var parse = new ConfigParse();
		parse.Parse<IAPDailyPackageRewardsInfo, string> (result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
	}

	public IAPDailyPackageRewardsInfo Get(string id)
	{
		IAPDailyPackageRewardsInfo info;
		// Returns null for an unknown id and requires BuildDB to have run.
		m_DataByID.TryGetValue(id, out info);
		return info;
	}
	
	public IAPDailyPackageRewardsInfo Get(long internalId)
	{
		IAPDailyPackageRewardsInfo info;
		m_DataByInternalID.TryGetValue(internalId, out info);
		return info;
	}

	public void Clear()
	{
		if (m_DataByID != null)
		{
			m_DataByID.Clear();
			m_DataByID = null;
		}

		if (m_DataByInternalID != null)
		{
			m_DataByInternalID.Clear();
			m_DataByInternalID = null;
		}
	}
}
