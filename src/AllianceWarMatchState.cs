/*
 * Matching phase screen: shows fixed texts and the fight start date, and when the server pushes
 * ac_grouping_finished it requests fresh activity data so the manager's next second tick can pick
 * the following phase from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceWarMatchState : AllianceWarBaseState {

    private const string STATE_DIS = "alliance_warfare_matching_status_description";

    public UILabel stateDisLabel;
    public UILabel allianceWarStartTimeLabel;
    public override void Show(bool requestData)
    {
        base.Show(false);
        // This new AddEventHandler hides the base one; base.Show has already subscribed the second
        // tick, and this call adds the grouping push on top.
        AddEventHandler();
    }
    public override void Hide()
    {
        base.Hide();
        RemoveEventHandler();
    }
    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);
        state.text = Utils.XLAT("alliance_warfare_matching_status");
        stateDisLabel.text = Utils.XLAT(STATE_DIS);
        Dictionary<string, string> ph = new Dictionary<string, string>();
        ph.Add("0", Utils.FormatTimeYYYYMMDDHHMMSS(ActivityManager.Intance.allianceWar.FightStartTime, "-"));
        allianceWarStartTimeLabel.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_this_round_opens_description", ph, true);
    }
    private void OnGroupingFinished(object result)
    {
        // needRequestData is false here, so the reply only updates the data and does not run Init
        // again.
        RequestData();
    }
    private new void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("ac_grouping_finished").AddEvent(OnGroupingFinished);
    }

    private new void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("ac_grouping_finished").RemoveEvent(OnGroupingFinished);
    }
}
