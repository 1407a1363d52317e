using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// The closed header of one alliance rank on the trade screen: the rank's name and how many of its
/// members are online.
/// </summary>
public class AllianceMemberHeader : MonoBehaviour, IOnlineUpdateable
{
    public UILabel mTitleName;
    public UILabel mOnlineCount;
    public int title;

    protected AllianceData _alliance;
    private int _total;

    public void SetDetails(AllianceData alliance, int title, int online, int total)
    {
        _alliance = alliance;
        this.title = title;
        _total = total;
        mTitleName.text = alliance.GetTitleName(title);
        SetOnline(online);
    }

    /// <summary>
    /// status: the push channels of the alliance's members that are online.
    /// </summary>
    public void UpdateOnlineStatus(List<long> status)
    {
        int online = 0;
        foreach (AllianceMemberData member in _alliance.members.datas.Values)
        {
            UserData user = DBManager.inst.DB_User.Get(member.uid);
            if (member.title == title && user != null && status.Contains(user.channelId))
                online++;
        }
        SetOnline(online);
    }

    private void SetOnline(int online)
    {
        mOnlineCount.text = online + "/" + _total;
    }
}
