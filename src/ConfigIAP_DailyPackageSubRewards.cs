/*
 * Holds the subscriber-reward config table indexed two ways, by string id and by internal numeric
 * id, both filled from one parsed Hashtable. BuildDB must run before either Get, and Clear drops
 * both maps, so Get can't be used again until BuildDB runs.
 */
using System.Collections.Generic;
using System.Collections;

public class ConfigIAP_DailyPackageSubRewards
{
    private Dictionary<string, IAPDailyPackageSubRewardsInfo> m_DataByID;
    private Dictionary<long, IAPDailyPackageSubRewardsInfo> m_DataByInternalID;

    public ConfigIAP_DailyPackageSubRewards() { }

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<IAPDailyPackageSubRewardsInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }    

    /// <summary>
    /// Returns null when the id is absent; a null id makes TryGetValue throw.
    /// </summary>
    public IAPDailyPackageSubRewardsInfo Get(string id)
    {
        IAPDailyPackageSubRewardsInfo data;
        m_DataByID.TryGetValue(id, out data);
        return data;
    }

    public IAPDailyPackageSubRewardsInfo Get(long internalId)
    {
        IAPDailyPackageSubRewardsInfo data;
        m_DataByInternalID.TryGetValue(internalId, out data);
        return data;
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
