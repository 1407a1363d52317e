/*
 * Holds the daily bundle config table. BuildDB parses a Hashtable into two lookups, one by string
 * id and one by internal id, and Get reads from either. BuildDB must run before Get. Clear drops
 * both lookups, after which Get cannot be used until the table is rebuilt.
 */
using System.Collections.Generic;
using System.Collections;
using DB;

public class IAPDailyPackageInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;
	
	[Config(Name = "type")]
	public int type;
	
	[Config(Name = "pay_id")]
	public string pay_id;
	
	[Config(Name = "discount")]
	public double discount;

	[Config(Name = "start_time")]
	public long start_time;

	[Config(Name = "end_time")]
	public long end_time;

	[Config(Name = "reward_group_id")]
	public string reward_group_id;

	[Config(Name = "sub_reward_group_id")]
	public string sub_reward_group_id;
}

public class ConfigIAP_DailyPackage
{
	Dictionary<string, IAPDailyPackageInfo> m_DataByID;
	Dictionary<long, IAPDailyPackageInfo> m_DataByInternalID;

	public void BuildDB(object result)
	{
		var parse = new ConfigParse();
		parse.Parse<IAPDailyPackageInfo, string> (result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
	}

	public IAPDailyPackageInfo Get(string id)
	{
		IAPDailyPackageInfo info;
		// Returns null for an unknown id.
		m_DataByID.TryGetValue(id, out info);
		return info;
	}
	
	public IAPDailyPackageInfo Get(long internalId)
	{
		IAPDailyPackageInfo info;
		// Returns null for an unknown internal id.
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
