/*
 * Screen for an alliance that did not get registered: counts down to CloseTime and shows the
 * unregistered notice.
 */
using UnityEngine;

public class AllianceWarSignUpFailedState : AllianceWarBaseState {

    private const string SIGNUP_FAILED = "alliance_warfare_unregistered_notice";
    public UILabel failedDescription;
    public override void Show(bool requestData)
    {
        // Always shows from the data already set, ignoring requestData.
        base.Show(false);
    }
    public override void UpdateUI()
    {
        // Time left is CloseTime minus server time, for example 900 - 600 = 300.
        long lastTime = this.allianceWarData.CloseTime - NetServerTime.inst.ServerTimestamp;
        System.Collections.Generic.Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("0", Utils.FormatTime(lastTime, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("event_alliance_war_sign_up_failed", param, true);
        instruction.text = Utils.XLAT(INSTRUCTION);
        failedDescription.text = Utils.XLAT(SIGNUP_FAILED);
    }
    public override void Hide()
    {
        base.Hide();
    }
}
