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
    /// 0 when the value is not a number.
    /// </summary>
    public double Value
    {
        get
        {
            double value = 0;
            DB.DatabaseTools.UpdateData(ValueString, ref value);
            return value;
        }
    }

    /// <summary>
    /// The value truncated to a whole number, so "2.5" gives 2.
    /// </summary>
    public int ValueInt
    {
        get { return (int)Value; }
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
}
