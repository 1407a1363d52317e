using System.Collections;
using DB;

/// <summary>
/// A gathering at a Merlin tower mine: who gathers (uid), the marching troops (troop id to count)
/// and when the gathering ends (server seconds).
/// </summary>
public class MerlinMineData
{
    public long uid;
    public Hashtable troops;
    public int end_time;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "end_time", ref end_time);
        if (data.ContainsKey("troops"))
            troops = data["troops"] as Hashtable;
    }
}
