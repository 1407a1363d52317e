using System.Collections;

/// <summary>
/// One target the nearby search found (map:findNearbyMonster): what it is (resource_type: 9 a
/// monster, 15 a battle target), its level and where it stands.
/// </summary>
public class QuickSearchResultDB
{
    public int resource_type;
    public int resource_level;
    public Coordinate location;

    public void Decode(object orgData)
    {
        Hashtable data = orgData as Hashtable;
        if (data == null)
            return;
        DB.DatabaseTools.UpdateData(data, "resource_type", ref resource_type);
        DB.DatabaseTools.UpdateData(data, "resource_level", ref resource_level);
        DB.DatabaseTools.UpdateData(data, "k", ref location.K);
        DB.DatabaseTools.UpdateData(data, "x", ref location.X);
        DB.DatabaseTools.UpdateData(data, "y", ref location.Y);
    }
}
