using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// The closed header of one alliance rank on the trade screen: the rank's name and how many of its
/// members are online. On another alliance's member list (AllianceOtherMemberDialog) the one header
/// opens and closes on its tap, open showing a row for each member of the rank.
/// </summary>
public class AllianceMemberHeader : MonoBehaviour, IAllianceRankHeader
{
    public UILabel mTitleName;
    public UILabel mOnlineCount;
    public int title;
    public UITable mRankTable;
    public GameObject mRankItem;
    public GameObject mNominateMark;

    protected AllianceData _alliance;
    private int _total;
    private bool _nominate;
    private System.Action _onChanged;
    private List<IMemberItemRenderer> _rankItems = new List<IMemberItemRenderer>();

    public void SetDetails(AllianceData alliance, int title, int online, int total)
    {
        _alliance = alliance;
        this.title = title;
        _total = total;
        mTitleName.text = alliance.GetTitleName(title);
        SetOnline(online);
    }

    /// <summary>
    /// The rank's members, the strongest first, as rows under the header; the header is named after
    /// the rank ("R4"), which is tapped to open or close it.
    /// </summary>
    public void SetData(AllianceData allianceData, int title, bool expand, System.Action onChanged)
    {
        _onChanged = onChanged;
        name = AllianceTitle.TitleToRank(title);
        List<UserData> users = new List<UserData>();
        foreach (AllianceMemberData member in allianceData.members.datas.Values)
        {
            UserData user = DBManager.inst.DB_User.Get(member.uid);
            if (member.title == title && user != null && member.status != AllianceMemberStatus.STATUS_ASKING && member.status != AllianceMemberStatus.STATUS_INVITE)
                users.Add(user);
        }
        users.Sort((a, b) => b.power.CompareTo(a.power));
        SetDetails(allianceData, title, 0, users.Count);

        mRankItem.SetActive(false);
        foreach (UserData user in users)
        {
            GameObject go = Utils.DuplicateGOB(mRankItem, mRankTable.transform);
            go.SetActive(true);
            IMemberItemRenderer item = go.GetComponent(typeof(IMemberItemRenderer)) as IMemberItemRenderer;
            item.SetData(allianceData, user, title);
            item.SetNominate(_nominate);
            _rankItems.Add(item);
        }
        mRankTable.gameObject.SetActive(expand);
        mRankTable.Reposition();
    }

    public void SetNominate(bool nominate)
    {
        _nominate = nominate;
        NGUITools.SetActive(mNominateMark, nominate);
        foreach (IMemberItemRenderer item in _rankItems)
            item.SetNominate(nominate);
    }

    public void OnRankClick()
    {
        mRankTable.gameObject.SetActive(!mRankTable.gameObject.activeSelf);
        mRankTable.Reposition();
        if (_onChanged != null)
            _onChanged();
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
        foreach (IMemberItemRenderer item in _rankItems)
            item.UpdateOnlineStatus(status);
    }

    private void SetOnline(int online)
    {
        mOnlineCount.text = online + "/" + _total;
    }
}
