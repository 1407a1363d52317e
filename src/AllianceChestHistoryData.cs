/*
 * Holds one alliance chest history entry, filled by Decode from a server hashtable.
 */
using DB;
using System.Collections;

public class AllianceChestHistoryData
{
    public long  configId;
    public string senderName = string.Empty;
    public long   senderUid;
    public long   gold;
    /// <summary>
    /// Reads config_id, sender_uid, sender_uname and gold into the matching fields through
    /// DatabaseTools, passing each field by ref.
    /// </summary>
    public void Decode(Hashtable hashtable)
    {      
        DatabaseTools.UpdateData(hashtable, "config_id", ref configId);
        DatabaseTools.UpdateData(hashtable, "sender_uid", ref senderUid);
        DatabaseTools.UpdateData(hashtable, "sender_uname", ref senderName);
        DatabaseTools.UpdateData(hashtable, "gold", ref gold);
    }
}
