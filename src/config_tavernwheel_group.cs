/*
 * Holds tavern wheel group rows, which BuildDB parses from the raw table on its "id" column into
 * one index by string id and one by internal id. Both Get overloads return null when the key is
 * absent. Clear empties and drops both indexes, so lookups need a fresh BuildDB first.
 */
using System.Collections;
using System.Collections.Generic;

public class TavernWheelGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "spend")]
    public int spend;

    [Config(Name = "win_threshold")]
    public int winThreshold;

    [Config(Name = "item_gold")]
    public int itemGold;

    [Config(Name = "item_number")]
    public int itemNumber;

    [Config(Name = "item_daily_score")]
    public int itemDailyScore;

    [Config(Name = "item_daily_number")]
    public int itemDailyNumber;
}

public class ConfigTavernWheelGroup
{
    private Dictionary<string, TavernWheelGroupInfo> m_DataByID;
    private Dictionary<long, TavernWheelGroupInfo> m_DataByInternalID;

    /// <summary>
    /// ConfigParse produces both dictionaries as out parameters, replacing any earlier ones.
    /// </summary>
    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<TavernWheelGroupInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public TavernWheelGroupInfo Get(string id)
    {
        TavernWheelGroupInfo ret;
        m_DataByID.TryGetValue(id, out ret);
        return ret;
    }

    public TavernWheelGroupInfo Get(long internalId)
    {
        TavernWheelGroupInfo ret;
        m_DataByInternalID.TryGetValue(internalId, out ret);
        return ret;
    }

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
