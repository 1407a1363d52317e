/*
 * Pre-registration screen: counts down to RegisterStartTime and shows register and waiting texts;
 * the sign up button only shows a not-open toast.
 */
using UnityEngine;

public class AllianceWarNotOpenState : AllianceWarBaseState {

    private const string REGISTER = "alliance_warfare_register";
    private const string UNREGISTER = "alliance_warfare_register_cancel";
    private const string NOT_OPEN_TOAST = "toast_alliance_warfare_not_open";
    private const string PLEASE_WAIT = "alliance_warfare_not_open_yet";

    public UIButton signUpButton;
    public UILabel signUpLabel;

    public UILabel waitLabel;
    public override void Show(bool requestData)
    {
        // requestData is passed through, so this screen may be activated only after an
        // activity-info reply.
        base.Show(requestData);
    }
    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);
        // For example, RegisterStartTime 5000 with server time 4700 gives 300 to format.
        long lastTime = this.allianceWarData.RegisterStartTime - NetServerTime.inst.ServerTimestamp;
        System.Collections.Generic.Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("0", Utils.FormatTime(lastTime, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_unopened_status", param, true);
        signUpLabel.text = Utils.XLAT(REGISTER);
        waitLabel.text = Utils.XLAT(PLEASE_WAIT);
    }
    public void OnSignUpButtonPressed()
    {
        string content = Utils.XLAT(NOT_OPEN_TOAST);
        UI.UIManager.inst.toast.Show(content, null, 3, false);
    }
    public override void Hide()
    {
        base.Hide();
    }
}
