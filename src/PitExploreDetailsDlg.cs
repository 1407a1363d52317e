/*
 * Main event dialog. It shows the banner, the player's collected score, a red-dot count of score
 * rewards ready to claim, countdown labels, and one button that registers for or enters a round
 * depending on the registration state held by PitExplorePayload. While shown it subscribes to the
 * once-per-second Oscillator event, which refreshes the countdowns, the button and the red dot,
 * and hiding unsubscribes. Other buttons open the rank history, the full rank-reward popup for
 * this event and the score-reward popup.
 */
using DB;
using UI;
using UnityEngine;
using System.Collections.Generic;

public class PitExploreDetailsDlg : Dialog
{
    [SerializeField] UITexture _textureTopPitBanner;
    [SerializeField] UILabel _labelTopStatus;
    [SerializeField] UILabel _labelBottomStatus;
    [SerializeField] UILabel _buttonLabelPitSignUp;
    [SerializeField] UILabel _labelTotalCollect;
    [SerializeField] RedDotTipItem _scoreRewardTip;

    Dictionary<string, string> _timeParam = new Dictionary<string, string>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        UpdateUI();
        // Fills the countdown labels right away instead of leaving them blank until the first
        // tick.
        OnSecondEvent(0);
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Unsubscribing here stops the hidden dialog from receiving tick callbacks.
        RemoveEventHandler();
    }

    public void OnViewRankBtnPressed()
    {
        PitExplorePayload.Instance.ShowPitRankHistory();
    }

    public void OnViewRewardsBtnPressed()
    {
        PitAllRewardPopup.Parameter param = new PitAllRewardPopup.Parameter();
        param.funcType = FuncType.Pit;
        UIManager.inst.OpenPopup("Pit/PitAllRewardPopup", param);
    }

    public void OnPitSignUpBtnPressed()
    {
        // While the event is closed, only a player registered for the current round may go on;
        // anyone else gets a notice and nothing more happens.
        if (!PitExplorePayload.Instance.ActivityData.IsActivityOpened)
        {
            // 未开启并且之前没报名, 提示
            if (PitExplorePayload.Instance.CurrentActivityRound <= 0 || PitExplorePayload.Instance.CurrentActivityRound != PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound)
            {
                var title = Utils.XLAT("id_uppercase_notice");
                var content = Utils.XLAT("event_fire_kingdom_sudden_closure_description");
                var ok = Utils.XLAT("id_uppercase_okay");
                UIManager.inst.ShowConfirmationBox(title, content, ok, "", ChooseConfirmationBox.ButtonState.OK_CENTER);
                return;
            }
        }

        // 已经报名
        if (PitExplorePayload.Instance.CurrentActivitySigned)
        {
            // A registered round equal to or later than the current one enters; a player
            // registered for an earlier round signs up for the new one below, as the button says.
            if (PitExplorePayload.Instance.CurrentActivityRound <= PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound)
            {
                PitExplorePayload.Instance.EnterPitExplore();
                return;
            }
        }

        // 没有报名, 或有新轮次
        PitExplorePayload.Instance.ShowPitSignupScene((bool ret, object data) =>
        {
            // The dialog refreshes only when the signup scene reports success.
            if (ret)
            {
                UpdateUI();
            }
        });
    }

    /// <summary>
    /// The button is looked up among the label's parents, and nothing changes if none is found.
    /// </summary>
    void UpdateSignupButtonStatus()
    {
        UIButton uibutton = _buttonLabelPitSignUp.transform.GetComponentInParent<UIButton>();
        if (uibutton)
        {
            // 已经报名
            if (PitExplorePayload.Instance.CurrentActivitySigned)
            {
                // 有新轮次
                if (PitExplorePayload.Instance.CurrentActivityRound > PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound)
                {
                    uibutton.isEnabled = true;
                    _buttonLabelPitSignUp.text = Utils.XLAT("event_fire_kingdom_register_button");
                    return;
                }

                // 无新轮次
                uibutton.isEnabled = PitExplorePayload.Instance.CurrentActivityRound == PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound;
                _buttonLabelPitSignUp.text = Utils.XLAT("event_fire_kingdom_enter_button");
                return;
            }

            // 没有报名
            uibutton.isEnabled = PitExplorePayload.Instance.CanSignup;
            _buttonLabelPitSignUp.text = Utils.XLAT("event_fire_kingdom_register_button");
        }
    }

    void UpdateUI()
    {
        UpdateSignupButtonStatus();
        BuilderFactory.Instance.HandyBuild(_textureTopPitBanner, "Texture/GUI_Textures/pit_explore_banner");
        _labelTotalCollect.text = PitExplorePayload.Instance.ActivityData.CurrentScore.ToString();
        UpdateTipCount();
    }

    void UpdateTipCount()
    {
        _scoreRewardTip.SetTipCount(PitExplorePayload.Instance.ActivityData.GetCanClaimScoreRewardCount());
    }

    /// <summary>
    /// The top label always counts down to the next round start; the bottom label picks one of
    /// three texts based on the schedule and the registration.
    /// </summary>
    void OnSecondEvent(int time)
    {
        _timeParam.Clear();
        _timeParam.Add("0", Utils.FormatTime(PitExplorePayload.Instance.NextRoundStartTime, true, false, true));
        _labelTopStatus.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_next_round", _timeParam, true);

        _timeParam.Clear();
        // Before registration opens, the bottom label shows the round duration in hours with one
        // decimal, dropping a trailing ".0": 5400 seconds gives "1.5" and 7200 gives "2".
        if(NetServerTime.inst.ServerTimestamp < PitExplorePayload.Instance.ActivityData.RegStartTime)
        {
            string tmp = (PitExplorePayload.Instance.ActivityData.Duration / 3600.0f).ToString("f1");
            string[] tmpArray = tmp.Split(new System.Char[] { '.' });
            if(tmpArray != null && tmpArray.Length == 2 && tmpArray[1] == "0")
            {
                tmp = tmpArray[0];
            }
            _timeParam.Add("0", tmp);
            _labelBottomStatus.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_enrol_time_tip", _timeParam, true);
        }
        else if (PitExplorePayload.Instance.CurrentActivityRound < PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound)
        {
            // Registered for a later round than the current one: count down to the next round
            // start.
            _timeParam.Add("0", Utils.FormatTime(PitExplorePayload.Instance.NextRoundStartTime, true, false, true));
            _labelBottomStatus.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_countdown_num", _timeParam, true);
        }
        else
        {
            // Otherwise count down to the end of the current round.
            _timeParam.Add("0", Utils.FormatTime(PitExplorePayload.Instance.CurrentRoundEndTime, true, false, true));
            _labelBottomStatus.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_closes_in", _timeParam, true);
        }

        // The bottom label's container is hidden between registration opening and the event start,
        // unless the player already holds a registration round above 0.
        bool needHide = NetServerTime.inst.ServerTimestamp >= PitExplorePayload.Instance.ActivityData.RegStartTime;
        needHide &= NetServerTime.inst.ServerTimestamp < PitExplorePayload.Instance.ActivityData.StartTime;
        NGUITools.SetActive(_labelBottomStatus.transform.parent.gameObject, !needHide || PitExplorePayload.Instance.ActivityData.CurSignupData.SignupRound > 0);
        
        // Running these every second keeps the button and the red dot current with server time and
        // newly decoded data, without calling UpdateUI again.
        UpdateSignupButtonStatus();
        UpdateTipCount();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }

    public void OnButtonViewRewardClicked()
    {
        UIManager.inst.OpenPopup("Pit/PitScoreRewardPopup", null);
    }
}
