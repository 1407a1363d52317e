/*
 * Holds the tavern wheel main rows, each tying one reward and a weight to a grade through gradeId.
 * BuildDB builds one index by string id and one by internal id, and the searches scan the
 * internal-id index to find rows by grade or by item reward. The selection popup uses
 * GetMainWithGradeId for a grade's choices and Get for single rows.
 */
using System.Collections;
using System.Collections.Generic;

public class TavernWheelMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "grade_id")]
    public long gradeId;

    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;

    [Config(Name = "weight")]
    public int weight;
}

public class ConfigTavernWheelMain
{
    private Dictionary<string, TavernWheelMainInfo> m_DataByID;
    private Dictionary<long, TavernWheelMainInfo> m_DataByInternalID;

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<TavernWheelMainInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public TavernWheelMainInfo Get(string id)
    {
        TavernWheelMainInfo ret;
        m_DataByID.TryGetValue(id, out ret);
        return ret;
    }

    public TavernWheelMainInfo Get(long internalId)
    {
        TavernWheelMainInfo ret;
        m_DataByInternalID.TryGetValue(internalId, out ret);
        return ret;
    }

    /// <summary>
    /// Checks every reward pair of every row for a positive item id and count equal to itemId and
    /// itemCount. The break leaves only the inner loop, so when several rows match, the one
    /// enumerated last is returned; no match gives null.
    /// </summary>
    public TavernWheelMainInfo GetWithItemId(long itemId, int itemCount)
    {
        TavernWheelMainInfo temp = null;
        Dictionary<long, TavernWheelMainInfo>.Enumerator ator = m_DataByInternalID.GetEnumerator();

        while(ator.MoveNext())
        {
            List<Reward.RewardsValuePair> rewards = ator.Current.Value.rewards.GetRewards();
            for(int index = 0; index < rewards.Count; ++ index)
            {
                if (0 < rewards[index].internalID && 0 < rewards[index].value
                    && rewards[index].internalID == itemId && rewards[index].value == itemCount)
                {
                    temp = ator.Current.Value;
                    break;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Returns a new list of all rows in dictionary enumeration order.
    /// </summary>
    public List<TavernWheelMainInfo> GetDatas()
    {
        List<TavernWheelMainInfo> datas = new List<TavernWheelMainInfo>();
        Dictionary<long, TavernWheelMainInfo>.Enumerator ator = m_DataByInternalID.GetEnumerator();
        while (ator.MoveNext())
        {
            TavernWheelMainInfo data = ator.Current.Value;
            datas.Add(data);
        }
        return datas;
    }

    public List<TavernWheelMainInfo> GetMainWithGradeId(long gradeId)
    {
        List<TavernWheelMainInfo> ret = new List<TavernWheelMainInfo>();
        Dictionary<long, TavernWheelMainInfo>.Enumerator ator = m_DataByInternalID.GetEnumerator();
        while(ator.MoveNext())
        {
            TavernWheelMainInfo data = ator.Current.Value;
            if(data.gradeId == gradeId)
            {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// Compares only the first reward pair of each row and returns the first matching row in
    /// enumeration order, or null. Example: a row whose first pair is item 5 with value 2 matches
    /// itemId 5 with itemCount 2.
    /// </summary>
    public TavernWheelMainInfo GetWithReward(long itemId, int itemCount)
    {
        TavernWheelMainInfo ret = null;
        Dictionary<long, TavernWheelMainInfo>.Enumerator ator = m_DataByInternalID.GetEnumerator();
        while (ator.MoveNext())
        {
            TavernWheelMainInfo data = ator.Current.Value;
            List<Reward.RewardsValuePair> rewards = data.rewards.GetRewards();
            if (rewards[0].internalID == itemId && rewards[0].value == itemCount)
            {
                ret = data;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Empties and drops both indexes; BuildDB must run before the next lookup.
    /// </summary>
    public void Clear()
    {
        if (null != m_DataByID)
        {
            m_DataByID.Clear();
            m_DataByID = null;
        }

        if (null != m_DataByInternalID)
        {
            m_DataByInternalID.Clear();
            m_DataByInternalID = null;
        }
    }
}
