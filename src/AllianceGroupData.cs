using System.Collections;
using DB;

/// <summary>
/// An alliance of an alliance war group as the server lists it: who it is, the kingdom it comes
/// from, its symbol, its score and the ore it mined.
/// </summary>
public class AllianceGroupData
{
    public long alliance_id;
    public string name = string.Empty;
    public string acronym = string.Empty;
    public long symbol_code;
    public long world_id;
    public long score;
    public long ore;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "alliance_id", ref alliance_id);
        DatabaseTools.UpdateData(data, "name", ref name);
        DatabaseTools.UpdateData(data, "acronym", ref acronym);
        DatabaseTools.UpdateData(data, "symbol_code", ref symbol_code);
        DatabaseTools.UpdateData(data, "world_id", ref world_id);
        DatabaseTools.UpdateData(data, "score", ref score);
        DatabaseTools.UpdateData(data, "ore", ref ore);
    }
}
