using System.Collections;

/// <summary>
/// Whether the player moderates the chat; the init reply's data says so under "moderator".
/// </summary>
public class ModeratorInfo
{
    public bool IsModerator;

    public void InitFromHashtable(Hashtable data)
    {
        IsModerator = false;
        DB.DatabaseTools.UpdateData(data, "moderator", ref IsModerator);
    }
}
