using System.Collections;

/// <summary>
/// One alliance member's activity score, as the member score ranking lists it. Rank is set by the
/// list once it is sorted.
/// </summary>
public class AlliancePlayerScoreData
{
    public long Uid;
    public string Name = string.Empty;
    public long Score;
    public int Rank;

    /// <summary>
    /// Reads one entry of the server's list; false when it is not a row.
    /// </summary>
    public bool Decode(object orgData)
    {
        Hashtable data = orgData as Hashtable;
        if (data == null)
            return false;
        DB.DatabaseTools.UpdateData(data, "uid", ref Uid);
        DB.DatabaseTools.UpdateData(data, "name", ref Name);
        DB.DatabaseTools.UpdateData(data, "score", ref Score);
        return true;
    }
}
