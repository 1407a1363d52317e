/*
 * Fighting phase screen: counts down to FightEndTime and lists the opposing alliances as
 * selectable rows whose enter and back buttons move the player. While shown it also listens for
 * fortress and temple changes in the local DB and rewrites the affected alliance's ore count in
 * place. Show subscribes the row and DB handlers and Hide removes them, so each Show needs a
 * matching Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceWarFightStartState : AllianceWarBaseState {

    private const string GROUP_RESULT = "alliance_warfare_grouping_results_name";
    private const string TELEPORT_DESCRIPTION = "alliance_warfare_choose_opponent_description";
    private const string TELEPORT_WARNING = "toast_alliance_warfare_return_inmotherland";
    private const string VIEW_SCORE = "alliance_warfare_member_score_button";
    private const string VIEW_MINE = "alliance_warfare_ore_distribution_button";

    public GameObject itemPrefab;
    public UITable table;
    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel viewScoreBtn;
    public UILabel viewMineBtn;

    private List<GroupItemRender> renderList = new List<GroupItemRender>();
    private GroupItemRender currentSelected;

    public override void Show(bool requestData)
    {
        // The requestData flag is ignored; this screen always draws from the data it was given.
        base.Show(false);
        DB.DBManager.inst.DB_AllianceFortress.onDataChanged += OnFortressOreChanged;
        DB.DBManager.inst.DB_AllianceTemple.onDataChanged += OnTempleOreChanged;
        RefreshGroupingDatas();

        // Button captions are set once here rather than in UpdateUI, because they do not change
        // while the screen is shown.
        viewMineBtn.text = Utils.XLAT(VIEW_MINE);
        viewScoreBtn.text = Utils.XLAT(VIEW_SCORE);

    }
    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);
        long lastTime = this.allianceWarData.FightEndTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("0", Utils.FormatTime(lastTime,true,true,true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_opened_status",param, true);
        groupingResult.text = Utils.XLAT(GROUP_RESULT);
        tipsStart.text = Utils.XLAT(TELEPORT_DESCRIPTION);
    }
    private void RefreshGroupingDatas()
    {
        if (null != this.allianceWarData.GroupDataList)
        {
            for (int i = 0; i < this.allianceWarData.GroupDataList.Count; ++i)
            {
                GameObject go = GameObject.Instantiate(this.itemPrefab) as GameObject;
                go.SetActive(true);
                go.transform.parent = this.table.transform;
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                go.transform.localPosition = Vector3.zero;
                GroupItemRender render = go.GetComponent<GroupItemRender>();
                render.onSelectedHandler += OnSelectedHanlder;
                render.onEnterBtnClicked += OnEnterBtnPressed;
                render.onBackBtnClicked += OnBackBtnPressed;
                render.FeedData(this.allianceWarData.GroupDataList[i]);
                renderList.Add(render);
            }
        }
    }
    private void OnSelectedHanlder( GroupItemRender render )
    {
       // Only one row is selected at a time: the first click selects, a click on another row moves
       // the selection, and clicking the selected row again leaves it selected.
       if( null == this.currentSelected )
        {
            this.currentSelected = render;
            this.currentSelected.Select = true;
        }
        else if( this.currentSelected != render )
        {
            this.currentSelected.Select = false;
            this.currentSelected = render;
            this.currentSelected.Select = true;
        }
    }
    private void OnEnterBtnPressed(GroupItemRender render)
    {
     // Asks for an invade position for the player against the row's alliance and moves there only
     // when the call succeeds; on failure nothing happens.
     AllianceWarPayload.Instance.GetInvadePosition(PlayerData.inst.userData.uid, render.GroupData.alliance_id, delegate (bool ret, Coordinate location) 
     {
        if(ret)
        {
                AllianceWarPayload.Instance.GotoTarget(location);
         }
        });
    }
    private void OnBackBtnPressed(GroupItemRender render)
    {
        // Returning is allowed only when IsForeigner reports true; otherwise the warning toast is
        // shown with a duration argument of 3.
        if (AllianceWarPayload.Instance.IsForeigner())
        {
            AllianceWarPayload.Instance.GotoBack();
        }
        else
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT(TELEPORT_WARNING), null, 3, false);
        }
    }
    private void ClearData()
    {
        for( int i = 0; i < renderList.Count; ++i)
        {
            renderList[i].gameObject.transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            // Row events are unhooked before the object is destroyed, so no handler list keeps a
            // reference to it.
            renderList[i].onSelectedHandler -= OnSelectedHanlder;
            renderList[i].onEnterBtnClicked -= OnEnterBtnPressed;
            renderList[i].onBackBtnClicked -= OnBackBtnPressed;
            GameObject.Destroy(renderList[i].gameObject);
        }
        renderList.Clear();
    }

    public void OnViewMineBtnClicked()
    {
        UI.UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDistributionPopup", null);
    }
    public void OnViewScoreBtnClicked()
    {
        UI.UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", null);
    }
    private void UpdateAllianceOreCount( long alliandID )
    {
        if (null != this.allianceWarData.GroupDataList)
        {
            for (int i = 0; i < this.allianceWarData.GroupDataList.Count; ++i)
            {
                long currAllianceId = this.allianceWarData.GroupDataList[i].alliance_id;
                if (currAllianceId == alliandID)
                {
                    // The stored ore is replaced by a total recomputed by AllianceBuildUtils, not
                    // adjusted by the single change that fired the event.
                    long allOreCount = AllianceBuildUtils.GetAllianceTotalLeftOreAmount(currAllianceId);
                    this.allianceWarData.GroupDataList[i].ore = allOreCount;
                    // renderList[i] matches GroupDataList[i] because both lists are filled in the
                    // same loop; if an alliance id appears twice, each matching row is updated.
                    renderList[i].FeedData(this.allianceWarData.GroupDataList[i]);
                }
            }
        }
    }
    private void OnFortressOreChanged( DB.AllianceFortressData data)//城寨
    {
        // Fortress and temple changes both only need to supply the alliance id for the ore
        // refresh.
        UpdateAllianceOreCount( data.allianceId );
    }
    private void OnTempleOreChanged(DB.AllianceTempleData data)//圣殿
    {
        UpdateAllianceOreCount(data.allianceId);
    }
    public override void Hide()
    {
        base.Hide();
        ClearData();
        // DB subscriptions made in Show are removed here; without this, a later DB change would
        // index renderList after ClearData emptied it.
        DB.DBManager.inst.DB_AllianceFortress.onDataChanged -= OnFortressOreChanged;
        DB.DBManager.inst.DB_AllianceTemple.onDataChanged -= OnTempleOreChanged;
    }
}
