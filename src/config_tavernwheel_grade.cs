/*
 * Holds tavern wheel grade rows and the lookups over them. BuildDB parses the raw table into two
 * indexes, one by string id and one by internal id, and Get returns null for unknown keys.
 * GetGradesWithGroupId scans every row of one wheel group and sorts the matches by grade,
 * ascending. Each row maps a lucky value to an effect name through up to five ranges. Clear drops
 * both indexes, so BuildDB has to run again before any lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TavernWheelGradeInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_id")]
    public int groupId;

    /// <summary>
    /// The reward selection popup reads num as a grade's maximum count and grade as its grade
    /// number.
    /// </summary>
    [Config(Name = "num")]
    public int num;

    [Config(Name = "grade")]
    public int grade;

    [Config(Name = "lucky")]
    public int lucky;

    [Config(Name = "lucky1_min")]
    public int lucky1Min;

    [Config(Name = "lucky1_max")]
    public int luck1Max;

    [Config(Name = "effect1")]
    public string effect1;

    [Config(Name = "weight_coe1")]
    public float weightCoe1;

    [Config(Name = "lucky2_min")]
    public int lucky2Min;

    [Config(Name = "lucky2_max")]
    public int luck2Max;

    [Config(Name = "effect2")]
    public string effect2;

    [Config(Name = "weight_coe2")]
    public float weightCoe2;

    [Config(Name = "lucky3_min")]
    public int lucky3Min;

    [Config(Name = "lucky3_max")]
    public int luck3Max;

    [Config(Name = "weight_coe3")]
    public float weightCoe3;

    [Config(Name = "effect3")]
    public string effect3;

    [Config(Name = "lucky4_min")]
    public int lucky4Min;

    [Config(Name = "lucky4_max")]
    public int luck4Max;

    [Config(Name = "weight_coe4")]
    public float weightCoe4;

    [Config(Name = "effect4")]
    public string effect4;

    [Config(Name = "lucky5_min")]
    public int lucky5Min;

    [Config(Name = "lucky5_max")]
    public int luck5Max;

    [Config(Name = "weight_coe5")]
    public float weightCoe5;

    [Config(Name = "effect5")]
    public string effect5;

    [Config(Name = "color")]
    public int color;

    /// <summary>
    /// Tests the five ranges in order with inclusive bounds, and a later matching range overrides
    /// an earlier one; with no match, the result is an empty string. Example: lucky 50, with range
    /// 1 as 0 to 60 and range 2 as 40 to 100, returns effect2.
    /// </summary>
    public string GetEffectName(int lucky)
    {
        string ret = string.Empty;
        if (lucky >= lucky1Min && lucky <= luck1Max)
        {
            ret = effect1;
        }

        if (lucky >= lucky2Min && lucky <= luck2Max)
        {
            ret = effect2;
        }

        if (lucky >= lucky3Min && lucky <= luck3Max)
        {
            ret = effect3;
        }

        if (lucky >= lucky4Min && lucky <= luck4Max)
        {
            ret = effect4;
        }

        if (lucky >= lucky5Min && lucky <= luck5Max)
        {
            ret = effect5;
        }

        return ret;
    }
}

public class ConfigTavernWheelGrade
{
    private Dictionary<string, TavernWheelGradeInfo> m_DataByID;
    private Dictionary<long, TavernWheelGradeInfo> m_DataByInternalID;

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<TavernWheelGradeInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public TavernWheelGradeInfo Get(string id)
    {
        TavernWheelGradeInfo ret;
        m_DataByID.TryGetValue(id, out ret);
        return ret;
    }

    public TavernWheelGradeInfo Get(long internalId)
    {
        TavernWheelGradeInfo ret;
        m_DataByInternalID.TryGetValue(internalId, out ret);
        return ret;
    }

    public List<TavernWheelGradeInfo> GetGradesWithGroupId(long groupId)
    {
        List<TavernWheelGradeInfo> gradesWithSameGroupId = new List<TavernWheelGradeInfo>();
        // Rows are visited in dictionary order, so the sort below is what fixes the result order;
        // rows with equal grades have no guaranteed order.
        Dictionary<long, TavernWheelGradeInfo>.Enumerator ator = m_DataByInternalID.GetEnumerator();
        while (ator.MoveNext())
        {
            TavernWheelGradeInfo data = ator.Current.Value;
            if (data.groupId == groupId)
            {
                gradesWithSameGroupId.Add(data);
            }
        }
        // sort grade ascending
        gradesWithSameGroupId.Sort(Compare);
        return gradesWithSameGroupId;
    }

    /// <summary>
    /// Subtracting the grades gives a negative, zero or positive result, which sorts ascending.
    /// </summary>
    private int Compare(TavernWheelGradeInfo left, TavernWheelGradeInfo right)
    {
        return left.grade - right.grade;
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
