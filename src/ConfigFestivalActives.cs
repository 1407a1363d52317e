using System.Collections.Generic;

/// <summary>
/// A festival activity (a config row): its type ("kingdom_task"...), whose internal id is the
/// activity id of the running festivals.
/// </summary>
public class FestivalActivesInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type")]
    public string type;
}

public class ConfigFestivalActives : ConfigTable<FestivalActivesInfo>
{
    /// <summary>
    /// The festival activity of the internal id; null when there is none.
    /// </summary>
    public FestivalActivesInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The first activity (by internal id) of the type; null when there is none.
    /// </summary>
    public FestivalActivesInfo GetDataByType(string type)
    {
        List<FestivalActivesInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].type == type)
                return rows[i];
        }
        return null;
    }
}
