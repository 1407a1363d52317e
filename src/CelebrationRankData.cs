using System.Collections;

/// <summary>
/// A row of the alliance celebration ranking: a member and the member's score.
/// </summary>
public class CelebrationRankData
{
    public long uid;
    public string name = string.Empty;
    public long score;

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "uid", ref uid);
        DB.DatabaseTools.UpdateData(data, "name", ref name);
        DB.DatabaseTools.UpdateData(data, "score", ref score);
    }
}
