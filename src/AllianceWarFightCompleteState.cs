/*
 * Final phase screen: counts down to CloseTime and lists the alliances of the finished match from
 * HistoryGroupDataList as ranked rows. The reward button text depends on whether the player
 * founded the alliance. Rows are built right after the base Show and are rebuilt from scratch when
 * a requested refresh arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceWarFightCompleteState : AllianceWarBaseState {

    private const string WAR_RANK = "alliance_warfare_match_over_subtitle";
    private const string PERSONAL_AWARD_MAIL = "alliance_warfare_match_over_description";
    private const string FINAL_SCORE = "alliance_warfare_match_ranking_status";
    private const string DISTRIBUTE_AWARD = "alliance_warfare_assign_rewards_button";
    private const string ALLIANCE_REWARD = "id_alliance_rewards";

    public GameObject itemPrefab;
    public UITable table;
    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel distributeLabel;
    public UIButton distributeButton;
    private List<GroupItemRender> renderList = new List<GroupItemRender>();
    public override void Show(bool requestData)
    {
        // When requestData is true, the rows built next come from the data already set, and
        // RefreshDataAfterReqeustCallback replaces them once the reply is decoded.
        base.Show(requestData);
        RefreshGroupingDatas();
    }
    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);
        // Remaining time is CloseTime minus server time, for example 1000 - 940 = 60, formatted
        // into placeholder 0 of the status text.
        long lastTime = this.allianceWarData.CloseTime - NetServerTime.inst.ServerTimestamp;
        System.Collections.Generic.Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("0", Utils.FormatTime(lastTime, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("event_alliance_war_closing_status",param, true);
        groupingResult.text = Utils.XLAT(WAR_RANK);
        tipsStart.text = Utils.XLAT(PERSONAL_AWARD_MAIL);
        if( IsAllianceLeader() )
        {
            distributeLabel.text = Utils.XLAT(DISTRIBUTE_AWARD);
        }
        else
        {
            distributeLabel.text = Utils.XLAT(ALLIANCE_REWARD);
        }
    }
    private  bool IsAllianceLeader()
    {
        // Leadership here means the alliance's creatorId equals the player's uid.
        return PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid;
    }
    private void RefreshGroupingDatas()
    {
        if (null != this.allianceWarData.HistoryGroupDataList)
        {
            for (int i = 0; i < this.allianceWarData.HistoryGroupDataList.Count; ++i)
            {
                GameObject go = GameObject.Instantiate(this.itemPrefab) as GameObject;
                go.SetActive(true);
                go.transform.parent = this.table.transform;
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                // Setting transform.parent keeps the world position, so the local position is
                // reset afterwards to place the row at the table's origin.
                go.transform.localPosition = Vector3.zero;
                GroupItemRender render = go.GetComponent<GroupItemRender>();
                // The rank passed is one-based: the first history entry is shown as 1.
                render.FeedData(this.allianceWarData.HistoryGroupDataList[i],i+1,true);
                renderList.Add(render);
            }
        }
    }
    public override void RefreshDataAfterReqeustCallback()
    {
        // Old rows are destroyed before rebuilding; otherwise each refresh would append a second
        // copy of the list.
        ClearData();
        RefreshGroupingDatas();
    }
    private void ClearData()
    {
        for (int i = 0; i < renderList.Count; ++i)
        {
            // Destroy only takes effect at the end of the frame, so the row is detached and
            // deactivated first to take it out of the table at once.
            renderList[i].gameObject.transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            GameObject.Destroy(renderList[i].gameObject);
        }
        renderList.Clear();
    }
    public override void Hide()
    {
        base.Hide();
        ClearData();
    }

    public void OnDistributeBtnPressed()
    {
        UI.UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", null);
    }
}
