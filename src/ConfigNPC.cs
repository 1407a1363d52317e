using System.Collections.Generic;

/// <summary>
/// A computer player (fallen knights and the like) that appears in the world under a player uid.
/// </summary>
public class NPC_Info
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "uid")]
    public long uid;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "icon_index")]
    public int iconIndex;

    /// <summary>
    /// The texture path of the NPC's portrait.
    /// </summary>
    [Config(Name = "icon")]
    public string icon;

    /// <summary>
    /// Two values whose meaning depends on the NPC: for a fallen knight, the troops of its army
    /// and the kind of army ("event_fallen_knight_army" marches on fortresses).
    /// </summary>
    [Config(Name = "para_1")]
    public long para_1;

    [Config(Name = "para_2")]
    public string para_2;

    public string LOC_Name
    {
        get { return Utils.XLAT(locName); }
    }

    /// <summary>
    /// The name's localization key.
    /// </summary>
    public string name
    {
        get { return locName; }
    }
}

public class ConfigNPC : ConfigTable<NPC_Info>
{
    private Dictionary<long, NPC_Info> _byUid = new Dictionary<long, NPC_Info>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byUid.Clear();
        foreach (NPC_Info info in m_DataByInternalID.Values)
            _byUid[info.uid] = info;
    }

    public NPC_Info GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Null when the uid is a real player.
    /// </summary>
    public NPC_Info GetDataByUid(long uid)
    {
        NPC_Info info;
        _byUid.TryGetValue(uid, out info);
        return info;
    }
}
