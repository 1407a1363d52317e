using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A kingdom title the king can grant (a config row, id "1" is the king's own): its name key and
/// its icon under Texture/Kingdom/.
/// </summary>
public class WonderTitleInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "icon")]
    public string icon;

    public string Name
    {
        get { return Utils.XLAT(locName); }
    }
}

public class ConfigWonderTitle : ConfigTable<WonderTitleInfo>
{
    /// <summary>
    /// Null for an unknown title id.
    /// </summary>
    public WonderTitleInfo Get(string id)
    {
        return GetByID(id);
    }

    /// <summary>
    /// Takes the title table the server sends (wonder:loadTitleInfo), in the config file's form;
    /// its rows replace the rows with the same internal id, the others stay.
    /// </summary>
    public void UpdateWonderTitleData(Hashtable data)
    {
        Dictionary<string, WonderTitleInfo> byId;
        Dictionary<long, WonderTitleInfo> byInternalId;
        new ConfigParse().Parse<WonderTitleInfo, string>(data, "id", out byId, out byInternalId);
        foreach (KeyValuePair<long, WonderTitleInfo> pair in byInternalId)
        {
            WonderTitleInfo old;
            if (m_DataByInternalID.TryGetValue(pair.Key, out old) && old.id != null)
                m_DataByID.Remove(old.id);
            m_DataByInternalID[pair.Key] = pair.Value;
        }
        RowsChanged();
        foreach (KeyValuePair<string, WonderTitleInfo> pair in byId)
        {
            m_DataByID[pair.Key] = pair.Value;
        }
    }
}
