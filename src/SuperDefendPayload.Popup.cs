/*
 * Gives ConfirmPaid its body: a confirm popup showing the gold cost of a super defense step, whose
 * confirm button sends that step's request for the current fortress.
 */
using UI;

public partial class SuperDefendPayload
{
    partial void ConfirmPaid(string costKey, string action, bool showTime)
    {
        // Without a fortress set, no request can be built, so no popup opens.
        if (_fortressData == null)
            return;
        GameConfigInfo cost = ConfigManager.inst.DB_GameConfig.GetData(costKey);
        SuperDoubleButtonPopup.Parameter param = new SuperDoubleButtonPopup.Parameter();
        param.title = Utils.XLAT("alliance_warfare_mega_defense_in_progress_name");
        param.content = Utils.XLAT("march_mega_rally_leader_benefits_description");
        param.yes = Utils.XLAT("id_uppercase_confirm");
        param.no = Utils.XLAT("id_uppercase_cancel");
        param.showCoin = true;
        param.showTime = showTime;
        // A cost key missing from the game config shows 0 coins.
        param.coinCount = cost != null ? cost.ValueInt : 0;
        param.yesCallback = () =>
        {
            MessageHub.inst.GetPortByAction(action).SendRequest(FortressParam(), OnResponse, true);
        };
        UIManager.inst.OpenPopup("SuperDoubleButtonPopup", param);
    }
}
