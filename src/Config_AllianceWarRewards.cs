/*
 * Indexes the alliance war reward tiers from config. BuildDB parses the config table into two
 * maps, one keyed by "id" and one by internal id, and Get reads from either. GetWithRank finds the
 * tier whose range covers a rank, and GetDatas returns every tier sorted by rank_min. BuildDB must
 * run before any lookup.
 */
using System.Collections.Generic;
using System.Collections;
using System;

public class Config_AllianceWarRewards
{
    private Dictionary<string, AllianceRewardsInfo> m_DataByID;
    private Dictionary<long, AllianceRewardsInfo> m_DataByInternalID;
	
	public void BuildDB(object result) 
	{	
		new ConfigParse().Parse<AllianceRewardsInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
	}
	
	public AllianceRewardsInfo Get(string id)
    {
        AllianceRewardsInfo data = null;
        m_DataByID.TryGetValue(id, out data);
        return data;
    }
    public AllianceRewardsInfo Get(long internalId)
    {
        AllianceRewardsInfo data = null;
        m_DataByInternalID.TryGetValue(internalId, out data);
        return data;
    }

    /// <summary>
    /// Returns the first tier, in dictionary enumeration order, with rank_min ≤ rank ≤ rank_max.
    /// For example, with tiers 1–3 and 4–10, rank 5 gives the second tier, and rank 11 gives null.
    /// </summary>
    public AllianceRewardsInfo GetWithRank(int rank)
    {
        AllianceRewardsInfo data = null;
        var it = m_DataByID.GetEnumerator();
        while(it.MoveNext())
        {
            var min = it.Current.Value.rank_min;
            var max = it.Current.Value.rank_max;
            if(rank >= min && rank <= max)
            {
                data = it.Current.Value;
                break;
            }
        }     
        
        return data;
    }

    public List<AllianceRewardsInfo> GetDatas()
    {
        List<AllianceRewardsInfo> ret = new List<AllianceRewardsInfo>();
        var it = m_DataByID.GetEnumerator();
        while (it.MoveNext())
        {
            ret.Add(it.Current.Value);
        }
        ret.Sort(new Comparison<AllianceRewardsInfo>(Compare));

        return ret;
    }

    /// <summary>
    /// Sign of the rank_min difference orders tiers ascending; for example, rank_min 1 against 4
    /// gives -3, so -1.
    /// </summary>
    private int Compare(AllianceRewardsInfo dataL, AllianceRewardsInfo dataR)
    {
        return Math.Sign(dataL.rank_min - dataR.rank_min);
    }

    /// <summary>
    /// Both maps become null, so BuildDB has to run again before Get, GetWithRank or GetDatas are
    /// used.
    /// </summary>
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
