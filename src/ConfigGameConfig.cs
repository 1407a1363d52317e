/// <summary>
/// One game setting: a name and its value, read as text, number or whole number.
/// </summary>
public class GameConfigInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "value")]
    public string ValueString = string.Empty;

    /// <summary>
    /// 0 when the value is not a number. A float, as the callers do float maths with it; the whole
    /// number forms below are read from the full value.
    /// </summary>
    public float Value
    {
        get { return (float)ParseValue(); }
    }

    /// <summary>
    /// The value truncated to a whole number, so "2.5" gives 2.
    /// </summary>
    public int ValueInt
    {
        get { return (int)ParseValue(); }
    }

    /// <summary>
    /// The value truncated to a whole number, as ValueInt.
    /// </summary>
    public long ValueLong
    {
        get { return (long)ParseValue(); }
    }

    private double ParseValue()
    {
        double value = 0;
        DB.DatabaseTools.UpdateData(ValueString, ref value);
        return value;
    }
}

public class ConfigGameConfig : ConfigTable<GameConfigInfo>
{
    /// <summary>
    /// Null for an unknown setting name.
    /// </summary>
    public GameConfigInfo GetData(string id)
    {
        return GetByID(id);
    }

    // The Get*Value lookups give defaultValue for an unknown setting name.

    public string GetStringValue(string id, string defaultValue)
    {
        GameConfigInfo info = GetByID(id);
        return info != null ? info.ValueString : defaultValue;
    }

    public double GetDoubleValue(string id, double defaultValue)
    {
        GameConfigInfo info = GetByID(id);
        return info != null ? info.Value : defaultValue;
    }

    public long GetLongValue(string id, long defaultValue)
    {
        GameConfigInfo info = GetByID(id);
        return info != null ? info.ValueLong : defaultValue;
    }
}
