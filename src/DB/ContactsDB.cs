using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The player's contacts (table "contacts"): each row links a player (uid) to one contact
    /// (contacts_uid). friends holds the player's own contacts, whose user rows come in the "user"
    /// table.
    /// </summary>
    public class ContactsDB
    {
        public List<long> friends = new List<long>();

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long uid = 0;
                long contactUid = 0;
                if (row == null || !DatabaseTools.UpdateData(row, ServerConst.str_contacts_param_uid_l, ref uid)
                    || !DatabaseTools.UpdateData(row, ServerConst.str_contacts_param_contacts_uid_l, ref contactUid))
                    continue;
                if (uid == PlayerData.inst.uid && !friends.Contains(contactUid))
                    friends.Add(contactUid);
            }
        }
    }
}
