/*
 * Loads the handbook sort table, where each row has a slot type, a priority and a name, and serves
 * its rows by id, by internal id, or as lists sorted by priority. BuildDB must run before any
 * lookup. GetDatas copies the rows out of the id dictionary, optionally keeps only those for one
 * slot type, and sorts them with Compare. Clear drops both dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentGemHandbookSortInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "slot_type")]
    public string slotType;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "name")]
    public string name;

    public string LocName
    {
        get { return Utils.XLAT(name); }
    }
}

public class ConfigEquipmentGemHandbookSort
{
    Dictionary<string, EquipmentGemHandbookSortInfo> m_DataByID;
    Dictionary<long, EquipmentGemHandbookSortInfo> m_DataByInternalID;

    public ConfigEquipmentGemHandbookSort()
    {

    }
    public void BuildDB(object res)
    {
        var parse = new ConfigParse();
        parse.Parse<EquipmentGemHandbookSortInfo, string>(res as Hashtable, "id",
                                            out m_DataByID, out m_DataByInternalID);
    }
    public EquipmentGemHandbookSortInfo Get(string id)
    {
        EquipmentGemHandbookSortInfo ret;
        m_DataByID.TryGetValue(id, out ret);
        return ret;
    }
    public EquipmentGemHandbookSortInfo Get(long internalId)
    {
        EquipmentGemHandbookSortInfo ret;
        m_DataByInternalID.TryGetValue(internalId, out ret);
        return ret;
    }

    /// <summary>
    /// Returns a new list on every call, so callers may reorder or change it without touching the
    /// table.
    /// </summary>
    public List<EquipmentGemHandbookSortInfo> GetDatas()
    {
        List<EquipmentGemHandbookSortInfo> result = new List<EquipmentGemHandbookSortInfo>();
        var itr = m_DataByID.GetEnumerator();
        while (itr.MoveNext())
        {
            EquipmentGemHandbookSortInfo info = itr.Current.Value;
            result.Add(info);
        }
        result.Sort(Compare);
        return result;
    }

    /// <summary>
    /// The filter compares the row's slot_type text with the enum's name, so the config value must
    /// spell it exactly; a lord row needs slot_type "lord". Null rows are skipped.
    /// </summary>
    public List<EquipmentGemHandbookSortInfo> GetDatas( GemConstant.SlotType slotType)
    {
        List<EquipmentGemHandbookSortInfo> result = new List<EquipmentGemHandbookSortInfo>();
        var itr = m_DataByID.GetEnumerator();
        while (itr.MoveNext())
        {
            EquipmentGemHandbookSortInfo info = itr.Current.Value;
            if (null != info)
            {
                if (info.slotType == slotType.ToString())
                {
                    result.Add(info);
                }
            }
        }
        // List.Sort is not stable, so rows with equal priority can come back in any order.
        result.Sort(Compare);
        return result;
    }

    /// <summary>
    /// Sorts by ascending priority: for priorities 3 and 7, Math.Sign(3 - 7) is -1, so the priority
    /// 3 row comes first.
    /// </summary>
    int Compare(EquipmentGemHandbookSortInfo a, EquipmentGemHandbookSortInfo b)
    {
        return Math.Sign(a.priority - b.priority);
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
