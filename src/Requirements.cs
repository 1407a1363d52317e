using System.Collections.Generic;

/// <summary>
/// A requirements column of a config row: an object of the internal id of each talent that must be
/// owned first to the level it stands for, { "1001": 1, "1005": 3 }.
/// </summary>
public class Requirements : ICustomParse
{
    public Dictionary<string, long> requires = new Dictionary<string, long>();

    public void Parse(object conent)
    {
        requires = (Dictionary<string, long>)ConfigParse.ConvertValue(conent, typeof(Dictionary<string, long>));
    }
}
