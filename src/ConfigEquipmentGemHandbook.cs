/*
 * Loads the gem handbook table and looks its rows up either by their string "id" column or by
 * their internal id. BuildDB fills both lookup dictionaries from a parsed Hashtable and must run
 * before either Get. Clear empties and drops both dictionaries, so a Get after Clear throws until
 * BuildDB runs again.
 */
using System.Collections;
using System.Collections.Generic;

public class EquipmentGemHandbookInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "sort_id")]
    public string sortId;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "name")]
    public string name;

    public string LocName
    {
        get { return Utils.XLAT(name); }
    }
}

public class ConfigEquipmentGemHandbook
{
    Dictionary<string, EquipmentGemHandbookInfo> m_DataByID;
    Dictionary<long, EquipmentGemHandbookInfo> m_DataByInternalID;

    public ConfigEquipmentGemHandbook()
    {

    }
    /// <summary>
    /// Parses the rows keyed on the "id" column; both dictionaries come back through out
    /// parameters.
    /// </summary>
    public void BuildDB(object res)
    {
        var parse = new ConfigParse();
        parse.Parse<EquipmentGemHandbookInfo, string>(res as Hashtable, "id",
                                            out m_DataByID, out m_DataByInternalID);
    }
    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public EquipmentGemHandbookInfo Get(string id)
    {
        EquipmentGemHandbookInfo ret;
        m_DataByID.TryGetValue(id, out ret);
        return ret;
    }
    public EquipmentGemHandbookInfo Get(long internalId)
    {
        EquipmentGemHandbookInfo ret;
        m_DataByInternalID.TryGetValue(internalId, out ret);
        return ret;
    }

    /// <summary>
    /// Sets both fields to null, so Get cannot be used again until BuildDB rebuilds them.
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
