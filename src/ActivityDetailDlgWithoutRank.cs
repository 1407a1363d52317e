/*
 * Shows a staged event's current round. OnShow takes the RoundActivityData from its parameter and
 * uses the current round's sub config to find the main config and the step reward for the
 * stronghold level. It then fills the labels and hands the data to the reward and requirement
 * widgets. While shown, it listens for a new round or the event's end and goes back to the
 * previous dialog on either; OnHide unsubscribes. Both rank buttons open the same popup and differ
 * only in isStepRank.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;

public class ActivityDetailDlgWithoutRank : Dialog
{
    public ActivityStepReward stepReward;
    public ActivityStepRequire stepRequire;
    public UILabel titalLabel;
    public UILabel subTitleLabel;
    public List<UILabel> tabLabels;
                                                             
    private ActivityMainInfo mainInfo;
    private ActivityRewardInfo rewardInfo;
    private RoundActivityData data;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The parameter must be this dialog's Parameter, because the next line reads data from the
        // cast result without a null check.
        var param = orgParam as ActivityDetailDlgWithoutRank.Parameter;
        data = param.data;
        // The sub config is looked up from the current round, and its ActivityMainID leads to the
        // main config whose internalId drives the requirement widget.
        var sub = ConfigManager.inst.DB_ActivityMainSub.GetData(data.CurrentRound.ActivitySubConfigID);
        mainInfo = ConfigManager.inst.DB_ActivityMain.GetData(sub.ActivityMainID);
        rewardInfo = ConfigManager.inst.DB_ActivityReward.GetCurrentStepReward(data.CurrentRound.ActivitySubConfigID, data.StrongholdLevel);
        UpdateUI();
        // Subscribing here and unsubscribing in OnHide keeps one pair of handlers per show, so
        // repeated show and hide cycles do not stack callbacks.
        AddEventHandler();
    }

    private void AddEventHandler()
    {
        ActivityManager.Intance.OnTimeLimitActivityStartNewRound += StartNewRound;
        ActivityManager.Intance.OnTimeLimitActivityFinish += OnFinish;
    }

    void OnFinish()
    {
        UIManager.inst.BackToPreDlg();
    }

    void StartNewRound()
    {
        UIManager.inst.BackToPreDlg();
    }

    private void RemoveEventHandler()
    {
        ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= StartNewRound;
        ActivityManager.Intance.OnTimeLimitActivityFinish -= OnFinish;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
    }

    void UpdateUI()
    {
        ConfigLables();
        stepReward.UpdateUI(data);
        stepRequire.UpdatUI(mainInfo.internalId);
    }

    void ConfigLables()
    {
        titalLabel.text = Utils.XLAT("event_center_name");

        Dictionary<string, string> para = new Dictionary<string, string>();
        // Fills placeholder "1" with round index over total rounds; index 2 of 5 gives "2/5".
        para.Add("1", data.CurrentRound.index + "/" +  data.TotalRounds.ToString());

        ActivityMainSubInfo subInfo = ConfigManager.inst.DB_ActivityMainSub.GetData(data.CurrentRound.ActivitySubConfigID);

        subTitleLabel.text = ScriptLocalization.GetWithPara("event_stage_num", para, true);
        // The sub-stage's localized name is appended after the stage text, separated by a space.
        subTitleLabel.text = subTitleLabel.text + " " + subInfo.LocName;
        // Only the first tab label is set, and it shows the points for the current round.
        tabLabels[0].text = Utils.XLAT("event_my_points") + " " + data.CurrentRoundScore;
    }


    public void OnViewRankHistoryBtClick()
    {
        var revParam = new TimeLimitActivityRankPopup.Parameter();
        revParam.isStepRank = true;
        revParam.data = data;
        UIManager.inst.OpenPopup("Activity/ActivityRankPopup", revParam);
    }

    public void OnTotalRankHistoryBtClick()
    {
        var revParam = new TimeLimitActivityRankPopup.Parameter();
        revParam.isStepRank = false;
        revParam.data = data;
        UIManager.inst.OpenPopup("Activity/ActivityRankPopup", revParam);
    }
    public class Parameter : Dialog.DialogParameter
    {
        public RoundActivityData data;
    }
}
