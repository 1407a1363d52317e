/*
 * Reads how many times an IAP id was bought and when, from the stats record keyed "iap_" plus the
 * id. Both outputs are zero when no record exists.
 */
using DB;
using UI;
using I2.Loc;
using UnityEngine;

public static class IAPStoreUtils
{
	public static void GetPurchaseStats(string id, out long count, out long date)
	{
		count = 0;
		date = 0;

		var statsKey = "iap_" + id;
		var statsData = DBManager.inst.DB_Stats.Get(statsKey);
		if (statsData != null)
		{
			count = statsData.count;
			date = statsData.mtime;
		}
	}
}
