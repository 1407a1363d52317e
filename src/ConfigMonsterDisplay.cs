using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a monster type's model is placed in a dialog (a config row): its offset, scale and rotation
/// (Euler angles), each given as three numbers x, y, z.
/// </summary>
public class MonsterDisplayInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type")]
    public string type;

    [Config(Name = "offset")]
    public List<float> offset;

    [Config(Name = "scaling")]
    public List<float> scaling;

    [Config(Name = "rotation")]
    public List<float> rotation;

    public Vector3 offsetValue
    {
        get { return ToVector3(offset, Vector3.zero); }
    }

    public Vector3 scalingValue
    {
        get { return ToVector3(scaling, Vector3.one); }
    }

    public Quaternion rotationValue
    {
        get { return Quaternion.Euler(ToVector3(rotation, Vector3.zero)); }
    }

    /// <summary>
    /// The three numbers as a vector; fallback when the row does not give three.
    /// </summary>
    private static Vector3 ToVector3(List<float> values, Vector3 fallback)
    {
        if (values == null || values.Count < 3)
            return fallback;
        return new Vector3(values[0], values[1], values[2]);
    }
}

public class ConfigMonsterDisplay : ConfigTable<MonsterDisplayInfo>
{
    private Dictionary<string, MonsterDisplayInfo> _byType = new Dictionary<string, MonsterDisplayInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byType.Clear();
        foreach (MonsterDisplayInfo info in m_DataByInternalID.Values)
        {
            if (info.type != null)
                _byType[info.type] = info;
        }
    }

    /// <summary>
    /// Null for a monster type with no display row.
    /// </summary>
    public MonsterDisplayInfo GetDataByType(string type)
    {
        MonsterDisplayInfo info;
        if (type == null || !_byType.TryGetValue(type, out info))
            return null;
        return info;
    }
}
