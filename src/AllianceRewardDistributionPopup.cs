/*
 * Lets the alliance leader hand out alliance-war reward items one at a time, and shows every other
 * member who got what. Opening the popup fetches the reward state, which Decode either turns into
 * rewardData or marks as not ready. Only after that does it fetch the member list, and that
 * callback builds the left member grid and the right reward grid. All eligibility checks read
 * rewardData: reward_list entries with uid 0 are unassigned, member_scores maps uid strings to
 * points, and leave_users lists uids that left. The leader selects one member row and one reward
 * row; a successful assign request patches rewardData locally and rebuilds both grids from it.
 */
using DB;
using Pathfinding.Serialization.JsonFx;
using static Reward;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceRewardDistributionPopup : Popup
{
    private const string POPUP_TITLE = "alliance_warfare_assign_rewards_button";
    private const string MEMBER_TITLE = "alliance_warfare_rank";
    private const string PLAYER_NAME = "alliance_warfare_lord_name";
    private const string MEMBER_SCORE = "alliance_warfare_contributions";
    private const string ONE_GIFT_NOTICE = "alliance_warfare_one_gift_notice";

    private const string ASSIGNED = "toast_alliance_warfare_lord_assigned";
    private const string ZERO_SCORE = "alliance_warfare_zero_score_notice";
    private const string NOT_IN_ALLIANCE = "alliance_warfare_not_in_alliance_notice";
    private const string NOT_ALL_SELECTED = "toast_alliance_warfare_gift_target_choosen";

    private const string NO_ALLIANCE_REWARD = "help_alliance_warfare_no_alliance_reward_hint";
    private const string ALLIANCE_REWARD = "id_alliance_rewards";
    private const string REWARD_NOT_READY = "alliance_warfare_alliance_reward_not_ready";
    private const string REWARD_DISTRIBUTE_AFTER_WAR = "alliance_warfare_not_close_no_reward";

    private const string PERSONAL_SCORE_HINT = "alliance_war_personal _score_hint";

    public UILabel popupTitle;
    public UILabel memberTitle;
    public UILabel memberName;
    public UILabel memberScore;
    public UILabel condition;
    public UILabel distributeLabel;
    public UIGrid leftGrid;
    public UIGrid rightGrid;
    public GameObject memberTemplate;
    public GameObject rewardTemplate;
    public UIButton distributeBtn;
    public UILabel noAllianceReward;
    public UILabel personalScoreHint;

    /// <summary>
    /// Set by Decode when the reward response carries a null "ret". While true, the reward panel
    /// shows a hint instead of items, and the flag is passed to every member row.
    /// </summary>
    private bool rewardNotReady = false;

    /// <summary>
    /// Eligible members first, then the rest, each block sorted by score and title. Shown to the
    /// leader while any reward is still unassigned.
    /// </summary>
    private List<AllianceMemberItemData> leaderView = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemData> canBeDistributed = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemData> canNotBeDistributed = new List<AllianceMemberItemData>();

    /// <summary>
    /// Holds the same members as leaderView, but re-sorted as one list by score, title and uid, so
    /// eligibility does not affect the order.
    /// </summary>
    private List<AllianceMemberItemData> memberView = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemRender> memberRenderList = new List<AllianceMemberItemRender>();
    private List<AllianceRewardItemRender> rewardRenderList = new List<AllianceRewardItemRender>();

    private AllianceRewardData rewardData;
    private AllianceMemberItemRender currentSelectedMember;
    private AllianceRewardItemRender currentSelectedReward;
    /// <summary>
    /// Captured when the assign request is sent, so its item id and index can be matched in
    /// rewardData once the reply arrives.
    /// </summary>
    private AllianceRewardItemRender distributedReward;
    private List<AllianceRewardItemData> rewardDataList = new List<AllianceRewardItemData>();

    /// <summary>
    /// Only the static labels are set here. The grids are built later, once the reward request and
    /// then the member request have both succeeded.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        RequestAllianceAward(RequestAllianceAwardCallback, true);
        UpdateUI();
    }

    private void UpdateUI()
    {
        UpdateStaticElements();
    }

    //whether the member has already been assigned a reward
    private bool HasBeenDistributed(long uid)
    {
        // A member counts as assigned once any reward_list entry carries their uid. A null
        // rewardData or a null list gives false.
        bool hasBeenDis = false;
        if (rewardData != null && rewardData.reward_list != null)
        {
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (uid == rewardData.reward_list[i].uid)
                {
                    hasBeenDis = true;
                    break;
                }
            }
        }
        return hasBeenDis;
    }

    //whether the selected member has contribute score
    private bool HasContributed(long uid)
    {
        bool hasContributed = false;
        if (rewardData != null && rewardData.member_scores != null)
        {
            foreach (var member in rewardData.member_scores)
            {
                // A key that fails to parse leaves key at 0. A matching key counts only if its
                // value converts to more than 0, so a value of "0" does not count.
                long key = 0;
                string keyStr = member.Key;
                long.TryParse(keyStr, out key);
                if (uid == key)
                {
                    string valStr = member.Value;
                    long val = 0;
                    DB.DatabaseTools.UpdateData(valStr, ref val);
                    if (val > 0)
                    {
                        hasContributed = true;
                        break;
                    }
                }
            }
        }
        return hasContributed;
    }

    //whether the member has leaved the alliance
    private bool HasLeftAlliance(long uid)
    {
        bool hasLeft = false;
        // leave_users holds uids as strings, so the uid is converted once and compared as text,
        // e.g. 1024 becomes "1024".
        string uidStr = uid.ToString();
        if (rewardData != null && rewardData.leave_users != null)
        {
            for (int i = 0; i < rewardData.leave_users.Count; i++)
            {
                if (uidStr == rewardData.leave_users[i])
                {
                    hasLeft = true;
                    break;
                }
            }
        }
        return hasLeft;
    }

    //whether the member can be assigned a reward
    private bool CanbeDistributed(long uid)
    {
        // Eligible means not yet given a reward, has positive points and is still in the alliance.
        // When rewardData is null, HasContributed is false, so nobody is eligible.
        if (HasBeenDistributed(uid) || !HasContributed(uid) || HasLeftAlliance(uid))
        {
            return false;
        }
        return true;
    }

    private long GetScore(long uid)
    {
        // Looks the uid up by its string form. A missing key or an unparseable value leaves the
        // score at 0.
        long score = 0;
        string uidStr = uid.ToString();
        if (rewardData != null && rewardData.member_scores != null)
        {
            if (rewardData.member_scores.ContainsKey(uidStr))
            {
                long.TryParse(rewardData.member_scores[uidStr], out score);
            }
        }
        return score;
    }

    private bool IsAllianceLeader()
    {
        // Only the alliance creator counts as leader; this decides the title, the member view, the
        // selection handling and whether distribution is allowed.
        return PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid;
    }

    private bool AreAllRewardsDistributed()
    {
        // Entries with uid 0 are unassigned. An empty or null reward_list counts as fully
        // assigned, which switches even the leader to memberView.
        bool areAllDis = true;
        if (rewardData != null && rewardData.reward_list != null)
        {
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (rewardData.reward_list[i].uid == 0)
                {
                    areAllDis = false;
                    break;
                }
            }
        }
        return areAllDis;
    }

    private void UpdateStaticElements()
    {
        memberTitle.text = Utils.XLAT(MEMBER_TITLE);
        memberName.text = Utils.XLAT(PLAYER_NAME);
        memberScore.text = Utils.XLAT(MEMBER_SCORE);
        condition.text = Utils.XLAT(ONE_GIFT_NOTICE);
        distributeLabel.text = Utils.XLAT(POPUP_TITLE);
        personalScoreHint.text = Utils.XLAT(PERSONAL_SCORE_HINT);

        if (IsAllianceLeader())
        {
            popupTitle.text = Utils.XLAT(POPUP_TITLE);
        }
        else
        {
            popupTitle.text = Utils.XLAT(ALLIANCE_REWARD);
        }
    }

    private void UpdateAllianceMembers()
    {
        // Only the data lists are emptied here. Row objects are destroyed by ClearData, which the
        // assign callback runs before calling this.
        ClearMemeberLists();

        foreach (var memberData in PlayerData.inst.allianceData.members.datas.Values)
        {
            string name = string.Empty;
            // The name stays empty when DB_User has no record for the uid.
            var user = DBManager.inst.DB_User.Get(memberData.uid);
            if (user != null)
            {
                name = user.userName;
            }

            AllianceMemberItemData member = new AllianceMemberItemData();
            member.uid = memberData.uid;
            member.title = memberData.title;
            member.name = name;
            member.score = GetScore(memberData.uid);

            if (CanbeDistributed(memberData.uid))
            {
                canBeDistributed.Add(member);
            }
            else
            {
                // Only one reason flag is set, in this priority: already assigned, then left the
                // alliance, then no points.
                if (HasBeenDistributed(memberData.uid))
                {
                    member.hasBeenDistributed = true;
                }
                else if (HasLeftAlliance(memberData.uid))
                {
                    member.hasLeftAlliace = true;
                }
                else if (!HasContributed(memberData.uid))
                {
                    member.hasNotContributed = true;
                }
                canNotBeDistributed.Add(member);
            }
        }
        canBeDistributed.Sort(CompareCanBeDistributed);
        canNotBeDistributed.Sort(CompareCanBeDistributed);
        // Both views are filled from the same two sorted blocks. leaderView keeps the eligible
        // block on top, while memberView is re-sorted on the next line and loses that split.
        MergeDataList(leaderView, canBeDistributed, canNotBeDistributed);
        MergeDataList(memberView, canBeDistributed, canNotBeDistributed);
        memberView.Sort(CompareCanNotBeDistributed);

        if (null != PlayerData.inst.allianceData)
        {
            ShowMemberView(IsAllianceLeader());
        }
    }

    private void MergeDataList(List<AllianceMemberItemData> desList, List<AllianceMemberItemData> firstSrc, List<AllianceMemberItemData> secondSrc)
    {
        desList.AddRange(firstSrc);
        desList.AddRange(secondSrc);
    }

    private void ShowMemberView(bool isAllianceLeader)
    {
        List<AllianceMemberItemData> validDataSrc = null;
        // The leader gets the eligible-first order only while something is left to assign; once
        // everything is assigned, or for any other member, the plain ranking is shown.
        if (isAllianceLeader && !AreAllRewardsDistributed())
        {
            validDataSrc = leaderView;
        }
        else
        {
            validDataSrc = memberView;
        }
        for (int i = 0; i < validDataSrc.Count; i++)
        {
            var itemObj = GameObject.Instantiate(memberTemplate) as GameObject;
            itemObj.transform.parent = leftGrid.transform;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);

            var render = itemObj.GetComponent<AllianceMemberItemRender>();
            // This subscription is removed again in ClearMemberRenderList before the row is
            // destroyed.
            render.OnClickedHandler += OnMemberClickedHandler;
            render.FeedData(validDataSrc[i], rewardNotReady);
            memberRenderList.Add(render);
        }
        leftGrid.repositionNow = true;

        // Preselects the first row. OnMemberClickedHandler ignores this unless the player is the
        // leader.
        OnMemberClickedHandler(memberRenderList[0]);
    }

    private void UpdateAllianceRewards()
    {
        // When the reward is not ready, the hint text depends on whether the war's fight phase has
        // ended.
        if (rewardNotReady)
        {
            noAllianceReward.gameObject.SetActive(true);
            condition.gameObject.SetActive(false);
            distributeBtn.gameObject.SetActive(false);

            if (IsActivityFightEnd())
            {
                noAllianceReward.text = Utils.XLAT(REWARD_NOT_READY);
            }
            else
            {
                noAllianceReward.text = Utils.XLAT(REWARD_DISTRIBUTE_AFTER_WAR);
            }
        }
        else
        {
            if (rewardData != null && rewardData.reward_list != null)
            {
                rewardDataList.Clear();
                for (int i = 0; i < rewardData.reward_list.Count; i++)
                {
                    int index = rewardData.reward_list[i].index;
                    int itemId = rewardData.reward_list[i].item_id;
                    // Each reward_list entry is a single item, so the count is always 1. The same
                    // item id can appear several times and is told apart by index.
                    int itemCount = 1;
                    ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
                    var rewardItemData = new AllianceRewardItemData();
                    rewardItemData.uid = rewardData.reward_list[i].uid;
                    rewardItemData.count = itemCount;
                    rewardItemData.itemInfo = itemInfo;
                    rewardItemData.index = index;
                    rewardItemData.itemId = itemId;
                    rewardDataList.Add(rewardItemData);
                }
                ShowRewardView();
            }
        }
    }

    private void ShowRewardView()
    {
        // With an empty reward_list, the hint replaces the grid, and the distribute button and
        // one-gift notice are hidden.
        if (rewardDataList.Count > 0)
        {
            for (int i = 0; i < rewardDataList.Count; i++)
            {
                var itemObj = GameObject.Instantiate(rewardTemplate) as GameObject;
                itemObj.transform.parent = rightGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localScale = Vector3.one;
                itemObj.SetActive(true);

                var render = itemObj.GetComponent<AllianceRewardItemRender>();
                render.OnClickedHandler += OnRewardClickedHandler;
                render.FeedData(rewardDataList[i]);
                rewardRenderList.Add(render);
            }
            rightGrid.repositionNow = true;

            distributeBtn.gameObject.SetActive(true);
            noAllianceReward.gameObject.SetActive(false);
            // The button is shown to everyone but enabled only for the leader.
            if (IsAllianceLeader())
            {
                popupTitle.text = Utils.XLAT(POPUP_TITLE);
                distributeBtn.isEnabled = true;
                condition.gameObject.SetActive(true);
            }
            else
            {
                popupTitle.text = Utils.XLAT(ALLIANCE_REWARD);
                distributeBtn.isEnabled = false;
                condition.gameObject.SetActive(false);
            }
        }
        else
        {
            noAllianceReward.gameObject.SetActive(true);
            condition.gameObject.SetActive(false);
            distributeBtn.gameObject.SetActive(false);

            if (IsActivityFightEnd())
            {
                noAllianceReward.text = Utils.XLAT(NO_ALLIANCE_REWARD);
            }
            else
            {
                noAllianceReward.text = Utils.XLAT(REWARD_DISTRIBUTE_AFTER_WAR);
            }
        }
    }

    /// <summary>
    /// Sorts by score descending, then title descending. Scores 500 and 300 give Sign(300 - 500) =
    /// -1, so 500 comes first; with equal scores, titles 4 and 2 give Sign(2 - 4) = -1, so title 4
    /// comes first.
    /// </summary>
    private int CompareCanBeDistributed(AllianceMemberItemData dataL, AllianceMemberItemData dataR)
    {
        if (dataL.score == dataR.score)
        {
            return Math.Sign(dataR.title - dataL.title);
        }
        else
        {
            return Math.Sign(dataR.score - dataL.score);
        }
    }

    /// <summary>
    /// Uses the same order as CompareCanBeDistributed plus a final tie-break on uid ascending. For
    /// equal score and title, uids 7 and 9 give Sign(7 - 9) = -1, so 7 comes first.
    /// </summary>
    private int CompareCanNotBeDistributed(AllianceMemberItemData dataL, AllianceMemberItemData dataR)
    {
        if (dataL.score == dataR.score)
        {
            if (dataL.title == dataR.title)
            {
                return Math.Sign(dataL.uid - dataR.uid);
            }
            else
            {
                return Math.Sign(dataR.title - dataL.title);
            }
        }
        else
        {
            return Math.Sign(dataR.score - dataL.score);
        }
    }

    private bool IsActivityFightEnd()
    {
        bool isEnd = false;
        // The fight counts as ended only when server time is strictly past FightEndTime.
        if (NetServerTime.inst.ServerTimestamp > ActivityManager.Intance.allianceWar.FightEndTime)
        {
            isEnd = true;
        }
        return isEnd;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        ClearData();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void ClearData()
    {
        // Row objects are torn down before the data lists are cleared, so both grids and both data
        // sets start empty for the next rebuild.
        ClearMemberRenderList();
        ClearRewardRenderList();

        ClearMemeberLists();
        ClearRewardsLists();
    }

    private void ClearMemeberLists()
    {
        canBeDistributed.Clear();
        canNotBeDistributed.Clear();
        leaderView.Clear();
        memberView.Clear();
    }

    private void ClearRewardsLists()
    {
        rewardDataList.Clear();
    }

    private void ClearMemberRenderList()
    {
        for (int i = 0; i < memberRenderList.Count; i++)
        {
            // Unity destroys objects at the end of the frame, so detaching and deactivating first
            // keeps the grid from laying out old rows alongside the new ones.
            memberRenderList[i].gameObject.transform.parent = null;
            memberRenderList[i].gameObject.SetActive(false);
            memberRenderList[i].OnClickedHandler -= OnMemberClickedHandler;
            GameObject.Destroy(memberRenderList[i].gameObject);
        }
        memberRenderList.Clear();
    }

    private void ClearRewardRenderList()
    {
        for (int i = 0; i < rewardRenderList.Count; i++)
        {
            rewardRenderList[i].gameObject.transform.parent = null;
            rewardRenderList[i].gameObject.SetActive(false);
            rewardRenderList[i].OnClickedHandler -= OnRewardClickedHandler;
            // Reward rows also release their inner item render before the object is destroyed.
            rewardRenderList[i].itemRender.Release();
            GameObject.Destroy(rewardRenderList[i].gameObject);
        }
        rewardRenderList.Clear();
    }

    private void OnMemberClickedHandler(AllianceMemberItemRender render)
    {
        // Only the leader can change the highlighted member; for others a click does nothing.
        if (IsAllianceLeader())
        {
            if (null == currentSelectedMember)
            {
                currentSelectedMember = render;
                currentSelectedMember.Select = true;
            }
            else if (currentSelectedMember != render)
            {
                currentSelectedMember.Select = false;
                currentSelectedMember = render;
                currentSelectedMember.Select = true;
            }
        }
    }

    private void OnRewardClickedHandler(AllianceRewardItemRender render)
    {
        if (IsAllianceLeader())
        {
            if (null == currentSelectedReward)
            {
                currentSelectedReward = render;
                currentSelectedReward.Select = true;
            }
            else if (currentSelectedReward != render)
            {
                currentSelectedReward.Select = false;
                currentSelectedReward = render;
                currentSelectedReward.Select = true;
            }

            // Distribute is enabled only for a reward that is still unassigned (uid 0).
            if (currentSelectedReward.Data.uid == 0)
            {
                distributeBtn.isEnabled = true;
            }
            else
            {
                distributeBtn.isEnabled = false;
            }
        }
    }

    public void OnDistributeBtnClicked()
    {
        if (IsAllianceLeader())
        {
            if (null != currentSelectedMember && null != currentSelectedReward)
            {
                // These checks repeat the eligibility rules of CanbeDistributed, in order, so the
                // toast names the first rule the selected member fails.
                if (HasBeenDistributed(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(ASSIGNED));
                    return;
                }

                if (HasLeftAlliance(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(NOT_IN_ALLIANCE));
                    return;
                }

                if (!HasContributed(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(ZERO_SCORE));
                    return;
                }

                // Remembered so that UpdateRewardData can find this reward in rewardData once the
                // server confirms.
                distributedReward = currentSelectedReward;
                SendDistributeRequest(DistributeReqeusetCallback, true);
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT(NOT_ALL_SELECTED));
            }
        }
    }

    private void OnRequestCallback(bool ret, object data)
    {
        if (ret && rewardData != null)
        {
            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    //after request distribution, directly update current data list
    private void UpdateRewardData()
    {
        if (null != distributedReward)
        {
            // Matches on both item id and index because one item id can occur several times.
            // Writing the uid here lets the rebuild treat this reward and member as assigned
            // without fetching again.
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (rewardData.reward_list[i].item_id == distributedReward.Data.itemId && rewardData.reward_list[i].index == distributedReward.Data.index)
                {
                    rewardData.reward_list[i].uid = currentSelectedMember.Data.uid;
                }
            }
        }
    }

    private void Decode(object orgData)
    {
        if (orgData == null)
            return;
        // A "ret" key present with a null value marks the reward as not ready and leaves
        // rewardData as it was. Otherwise the Hashtable is round-tripped through JSON to fill an
        // AllianceRewardData.
        var hash = orgData as Hashtable;
        if (hash.ContainsKey("ret") && hash["ret"] == null)
        {
            rewardNotReady = true;
            return;
        }
        string jsonStr = Utils.Object2Json(orgData);
        rewardData = JsonReader.Deserialize<AllianceRewardData>(jsonStr);
    }

    private void RequestAllianceAwardCallback(bool ret, object data)
    {
        if (ret)
        {
            // Unity's overloaded == makes a destroyed component compare equal to null, so this
            // stops if the popup was closed while the request was pending.
            if (this == null)
                return;
            SendGetAllianceMemberRequest(AllianceMemberRequestCallback, false);
        }
    }

    private void RequestAllianceAward(System.Action<bool, object> callback, bool blockScreen = false)
    {
        var port = MessageHub.inst.GetPortByAction("AC:getAllianceReward");
        port.SendRequest(null, (bool ret, object data) =>
        {
            if (ret)
            {
                // Decode runs before the callback, so the follow-up member request already sees
                // rewardData or rewardNotReady.
                Decode(data);
            }
            if (callback != null)
                callback(ret, data);
        }, blockScreen);
    }

    private void DistributeReqeusetCallback(bool ret, object data)
    {
        if (ret)
        {
            // UpdateRewardData must run first, because it reads distributedReward and
            // currentSelectedMember before the rows are destroyed. The selections are then nulled
            // because they point at destroyed rows.
            UpdateRewardData();
            ClearData();
            currentSelectedMember = null;
            currentSelectedReward = null;
            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    private void SendDistributeRequest(System.Action<bool, object> callback, bool blockScreen = false)
    {
        var param = new Hashtable();
        // The reward is addressed as rank:itemId:index, e.g. rank 3, item 1001, index 2 gives
        // "3:1001:2".
        param["idx"] = rewardData.rank + ":" + currentSelectedReward.Data.itemId + ":" + currentSelectedReward.Data.index;
        param["to_uid"] = currentSelectedMember.Data.uid;

        var port = MessageHub.inst.GetPortByAction("AC:assignAllianceReward");
        port.SendRequest(param, (bool ret, object data) =>
        {
            if (callback != null)
                callback(ret, data);
        }, blockScreen);
    }

    private void AllianceMemberRequestCallback(bool ret, object data)
    {
        if (ret)
        {
            if(this == null)
                return;

            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    private void SendGetAllianceMemberRequest(System.Action<bool, object> callback, bool blockScreen = true)
    {
        var param = new Hashtable();
        param["alliance_id"] = PlayerData.inst.allianceId;
        var port = MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo");
        port.SendRequest(param, (bool ret, object data) =>
        {
            // The callback runs only on success, so a failed member request leaves both grids
            // unbuilt.
            if (ret)
            {
                if (callback != null)
                    callback(ret, data);
            }
        }, blockScreen);
    }
}
