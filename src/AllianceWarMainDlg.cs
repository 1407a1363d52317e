/*
 * Main alliance war dialog: it shows the title, the user's score and a red badge counting
 * claimable score rewards, and hands the phase display to an AllianceWarStateManager. OnOpen needs
 * a Parameter carrying the activity data. It subscribes to activity-finished and score-ready
 * events, asks the payload to load score rewards, and starts the state manager in the activity's
 * current state. A score-ready event updates the score label and the badge, and a claim in the
 * reward popup recounts the badge. When the activity finishes, the UI returns to the previous
 * dialog. OnClose releases the state manager and unsubscribes.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class AllianceWarMainDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public AllianceWarActivityData allianceWarData;
    }

    public UILabel title;
    public UIButton awardButton;
    public GameObject userScoreGo;
    public UILabel userScroeLabel;
    public GameObject userRewardTipGo;
    public UILabel userRewardTipCount;
    public AllianceWarStateManager stateManager;
    private AllianceWarActivityData allianceWarData;
    /// <summary>
    /// Read once from the activity data in OnOpen and passed to the state manager.
    /// </summary>
    private AllianceWarActivityData.AllianceWarState state;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter p = orgParam as Parameter;
        if (p == null)
        {
            return;
        }

        // Subscribing before the load request means a score-ready notification raised by that load
        // reaches OnUserScoreUpdate.
        AddEventHandler();
        AllianceWarPayload.Instance.LoadUserScoreRewardInfo(null);
        userScoreGo.SetActive(true);
        allianceWarData = p.allianceWarData;
        state = allianceWarData.GetAllianceWarState();
        InitState();
        UpdateUI();
    }

    /// <summary>
    /// The state-change callback is assigned before InitData and SetState, so it is in place for
    /// the first state set.
    /// </summary>
    private void InitState()
    {
        if(null != stateManager)
        {
            stateManager.OnStateChangeTo = OnStateChangedTo;
            stateManager.InitData(allianceWarData);
            stateManager.SetState(state, false);
        }        
    }

    void UpdateUI()
    {
        title.text = Utils.XLAT("alliance_warfare_name");
    }

    void AddEventHandler()
    {
        ActivityManager.Intance.OnActivityFinished += OnActivityFinishedHandler;
        AllianceWarPayload.Instance.OnUserScoreReady += OnUserScoreUpdate;
    }

    void RemoveEventHandler()
    {
        ActivityManager.Intance.OnActivityFinished -= OnActivityFinishedHandler;
        AllianceWarPayload.Instance.OnUserScoreReady -= OnUserScoreUpdate;
    }

    private void OnActivityFinishedHandler()
    {
        UIManager.inst.BackToPreDlg(null, null);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        stateManager.Release();
        RemoveEventHandler();
    }

    public void OnAwardButtonClicked()
    {
        UIManager.inst.OpenPopup("AllianceWar/AllianceRewardInstructionPopup", null);
    }

    void OnUserScoreClaimedCallback()
    {
        UpdateRedTip();
    }

    public void OnScoreRewardClicked()
    {
        AllianceWarScoreRewardPopup.Parameter param = new AllianceWarScoreRewardPopup.Parameter();
        // Lets the reward popup trigger a badge recount after a claim without waiting for a new
        // score event.
        param.onUserScoreClaimed = OnUserScoreClaimedCallback;
        UIManager.inst.OpenPopup("AllianceWar/AllianceWarScoreRewardPopup", param);
    }

    /// <summary>
    /// Counts rewards whose requirement the score reaches and that are not yet claimed.
    /// With a score of 1000, requirements of 500, 1000 and 2000, and none claimed, the count is 2.
    /// </summary>
    void UpdateRedTip()
    {
        long userScore = AllianceWarPayload.Instance.UserScore;
        List<AllianceWarScoreRewardInfo> rewardInfoList = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        int count = 0;
        List<string> claimedList = AllianceWarPayload.Instance.CliamedRewardList;
        foreach (AllianceWarScoreRewardInfo info in rewardInfoList)
        {
            if (userScore >= info.ScoreReq && !claimedList.Contains(info.ID))
            {
                count += 1;
            }
        }
        userRewardTipGo.SetActive(count > 0);
        userRewardTipCount.text = count.ToString();
    }

    void OnUserScoreUpdate()
    {
        userScroeLabel.text = Utils.FormatShortThousandsLong(AllianceWarPayload.Instance.UserScore);
        UpdateRedTip();
    }

    /// <summary>
    /// Receives state changes from the state manager and currently does nothing with them.
    /// </summary>
    void OnStateChangedTo(AllianceWarBaseState targetState)
    {
    }

    public void OnPlotBtnClicked()
    {
        GeneralPlotInstructionPopup.Parameter param = new GeneralPlotInstructionPopup.Parameter();
        param.tile = Utils.XLAT("alliance_war_story_title");
        param.description = Utils.XLAT("alliance_war_story_subject");
        param.bgPath = "Texture/GUI_Textures/alliancewar_plot_banner";
        UIManager.inst.OpenPopup("General/GeneralPlotInstructionPopup", param);
    }
}
