/*
 * Preparation phase screen: counts down to FightStartTime and lists the assigned alliances from
 * GroupDataList as display-only rows, plus buttons that open the ore distribution and reward
 * popups. Rows are built in Show and destroyed in Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceWarPrepareState : AllianceWarBaseState {

    private const string GROUP_RESULT = "alliance_warfare_grouping_results_name";
    private const string ASSIGNED_DESCRIPTION = "alliance_warfare_opponents_assigned_description";
    private const string VIEW_SCORE = "alliance_warfare_member_score_button";
    private const string VIEW_MINE = "alliance_warfare_ore_distribution_button";

    public GameObject itemPrefab;
    public UITable table;
    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel viewScoreBtn;
    public UILabel viewMineBtn;

    /// <summary>
    /// Holds the row components created by RefreshGroupingDatas so that ClearData can destroy them.
    /// </summary>
    private List<GroupItemRender> dataList = new List<GroupItemRender>();
    public override void Show(bool requestData)
    {
        // requestData is ignored, so the rows are built from the data handed over by the manager.
        base.Show(false);
        RefreshGroupingDatas();
        viewMineBtn.text = Utils.XLAT(VIEW_MINE);
        viewScoreBtn.text = Utils.XLAT(VIEW_SCORE);
    }
    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);
        // Remaining time is FightStartTime minus server time, for example 2000 - 1400 = 600, for
        // placeholder 0.
        long lastTime = this.allianceWarData.FightStartTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("0", Utils.FormatTime(lastTime, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_preparing_status", param, true);
        
        groupingResult.text = Utils.XLAT(GROUP_RESULT);
        tipsStart.text = Utils.XLAT(ASSIGNED_DESCRIPTION);
    }
    private void RefreshGroupingDatas()
    {
        if (null != this.allianceWarData.GroupDataList)
        {
            for (int i = 0; i < this.allianceWarData.GroupDataList.Count; ++i)
            {
                GameObject go = GameObject.Instantiate(this.itemPrefab) as GameObject;
                go.SetActive(true);
                // Reparenting keeps the world position, so scale and local position are set
                // afterwards, relative to the table.
                go.transform.parent = this.table.transform;
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                go.transform.localPosition = Vector3.zero;
                GroupItemRender render = go.GetComponent<GroupItemRender>();
                // No selection or button events are hooked here, so these rows are display only.
                render.FeedData(this.allianceWarData.GroupDataList[i]);
                dataList.Add(render);
            }
        }
    }
    private void ClearData()
    {
        for (int i = 0; i < this.dataList.Count; ++i)
        {
            // Detached and hidden before Destroy, which only runs at the end of the frame, so the
            // table stops containing the row at once.
            this.dataList[i].gameObject.transform.parent = null;
            this.dataList[i].gameObject.SetActive(false);
            GameObject.Destroy(dataList[i].gameObject);
        }
        this.dataList.Clear();
    }

    public void OnViewMineBtnClicked()
    {
        UI.UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDistributionPopup", null);
    }
    public void OnViewScoreBtnClicked()
    {
        UI.UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", null);
    }
    public override void Hide()
    {
        base.Hide();
        // ClearData runs on every Hide so that the next Show does not append to old rows.
        ClearData();
    }
}
