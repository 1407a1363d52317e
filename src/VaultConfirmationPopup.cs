/*
 * A confirmation popup for vault actions. Its type decides the text and which button group
 * appears: unlock shows one button with a day-count message, earn shows one button leading to
 * top-up, and early withdrawal shows two buttons. The okay button draws gold and closes. The earn
 * button logs the click, opens the store and closes every popup.
 */
using UI;
using DB;
using System.Collections.Generic;
using UnityEngine;

public class VaultConfirmationPopup : Popup
{
    public enum ConfirmType
    {
        TO_UNLOCK,
        TO_WITHDRAW_WITHOUT_INTEREST,
        TO_EARN,
    }
    public UILabel btnText;
    public UILabel titleText;
    public UILabel content;
    public GameObject oneButtonRootNode;
    public GameObject twoButtonRootNode;

    private long slotId;
    /// <summary>
    /// Taken from the show parameter. If a show passes no parameter, the previous values are kept.
    /// </summary>
    private ConfirmType confirmType;
    private System.Action func;

    public class Parameter : Popup.PopupParameter
    {
        public long slotId;
        public ConfirmType confirmType;
        public System.Action func;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter parameter = orgParam as Parameter;

        if (parameter != null)
        {
            slotId = parameter.slotId;
            confirmType = parameter.confirmType;
            func = parameter.func;
        }

        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnCancelBtnPressed()
    {
        OnCloseBtnPressed();
    }

    public void OnOkayBtnPressed()
    {
        VaultFunHelper.Instance.DrawGold(true);
        OnCloseBtnPressed();
    }

    public void OnEarnBtnPressed()
    {
        // The click is traced with this object's name before the store opens.
        OperationTrace.TraceClickGetMoreButton(this.name);

        Utils.ShowIAPStore();
        UIManager.inst.CloseAllPopup();
    }

    private void UpdateUI()
    {
        // Both groups are hidden first, so a reused popup shows only the group for the current
        // type.
        NGUITools.SetActive(oneButtonRootNode, false);
        NGUITools.SetActive(twoButtonRootNode, false);

        switch (confirmType)
        {
            case ConfirmType.TO_UNLOCK:
                btnText.text = I2.Loc.ScriptLocalization.Get("vault_go_to_unlock_button", true);

                TreasuryInfo it = ConfigManager.inst.DB_Treasury.Get(slotId);
                Dictionary<string, string> pos = new Dictionary<string, string>();
                if (it != null)
                {
                    // The duration fills parameter "1". For example, 3 selects the plural text and
                    // 1 selects the singular. With no treasury row, content keeps its earlier
                    // text.
                    pos.Add("1", it.duration.ToString());
                    if (it.duration > 1)
                    {
                        content.text = I2.Loc.ScriptLocalization.GetWithPara("vault_unlock_plural_description", pos, true);
                    }
                    else
                    {
                        content.text = I2.Loc.ScriptLocalization.GetWithPara("vault_unlock_description", pos, true);
                    }
                }

                NGUITools.SetActive(oneButtonRootNode, true);
                break;

            case ConfirmType.TO_EARN:
                btnText.text = Utils.XLAT("vault_gold_topup_button");
                content.text = Utils.XLAT("vault_gold_not_enough_description");
                NGUITools.SetActive(oneButtonRootNode, true);
                break;

            case ConfirmType.TO_WITHDRAW_WITHOUT_INTEREST:
                // This case sets no button text and uses the two-button group.
                content.text = Utils.XLAT("vault_withdrawal_early_warning");
                NGUITools.SetActive(twoButtonRootNode, true);
                break;

            default:
                break;
        }
    }
}
