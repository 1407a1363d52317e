using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// The opened header of one alliance rank on the trade screen: the rank's line and a row with a
/// send button for each member of the rank.
/// </summary>
public class AllianceMemberHeaderExpanded : AllianceMemberHeader
{
    public AllianceHighLordPanel mMemberItem;
    public UITable mMemberTable;

    private List<AllianceHighLordPanel> _rows = new List<AllianceHighLordPanel>();

    public void SetDetails(AllianceData alliance, int title, int online, int total, System.Action<AllianceMemberData> onSend)
    {
        SetDetails(alliance, title, online, total);
        foreach (AllianceHighLordPanel row in _rows)
            Destroy(row.gameObject);
        _rows.Clear();
        mMemberItem.gameObject.SetActive(false);
        foreach (AllianceMemberData member in alliance.members.datas.Values)
        {
            if (member.title != title)
                continue;
            AllianceHighLordPanel row = Utils.DuplicateGOB(mMemberItem.gameObject, mMemberTable.transform).GetComponent<AllianceHighLordPanel>();
            row.SetDetails(member, onSend);
            _rows.Add(row);
        }
        mMemberTable.Reposition();
    }
}
