/*
 * Confirmation popup for one benefit purchase. OnOpen stores the parameter and fills the title,
 * name, icon and a confirm message. For capacity the message takes the price as "0" and the
 * formatted value as "1"; for other types it takes the name as "0" and the price as "1". Confirm
 * runs onBuyClicked and then closes, while Cancel only closes.
 */
using System.Collections.Generic;
using UI;
using I2.Loc;
using System;

public class MerlinTowerBuyBuffConfirmPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Already localized and formatted by the caller, so it is shown as is.
        /// </summary>
        public string benefitName;
        public string benefitIcon;
        public int type;
        public int price;
        public float value;
        public PropertyDefinition.FormatType format;

        /// <summary>
        /// Invoked on confirm; the caller sends the buy request inside it.
        /// </summary>
        public System.Action onBuyClicked;
    }

    private const string BUY_BENEFITS = "tower_buy_benefits_title";
    private const string BUY_BENEFITS_MOST_DES = "tower_buy_benefits_floor_description";
    private const string BUY_BENEFITS_TROOP = "tower_buy_benefits_troop_floor_description";

    public UILabel title;
    public UILabel benefitName;
    public UITexture benefitIcon;
    public UILabel confirm;
    public UILabel confirmLabel;
    public UILabel cancelLabel;

    private Parameter param;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        param = orgParam as Parameter;
        // Without a parameter, the labels stay unset.
        if (param == null)
        {
            return;
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        title.text = Utils.XLAT(BUY_BENEFITS);
        benefitName.text = param.benefitName;
        cancelLabel.text = Utils.XLAT("id_uppercase_cancel");
        confirmLabel.text = Utils.XLAT("id_uppercase_confirm");

        BuilderFactory.Instance.HandyBuild(benefitIcon, param.benefitIcon, null, true, false, string.Empty);

        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Both branches fill a fresh set of parameters for their message template.
        if (param.type == (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
        {
            dict.Clear();
            dict.Add("0", param.price.ToString());
            dict.Add("1", Utils.GetBenefitValueString(param.format, param.value));
            confirm.text = ScriptLocalization.GetWithPara(BUY_BENEFITS_MOST_DES, dict);
        }
        else 
        {
            dict.Clear();
            dict.Add("0", param.benefitName);
            dict.Add("1", param.price.ToString());
            confirm.text = ScriptLocalization.GetWithPara(BUY_BENEFITS_TROOP, dict);
        }
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnConfirmBtnClicked()
    {
        // With no callback, nothing happens and the popup stays open.
        if (param.onBuyClicked != null)
        {
            param.onBuyClicked();
            OnCloseBtnClicked();
        }
    }

    public void OnCancelBtnClicked()
    {
        OnCloseBtnClicked();
    }

    /// <summary>
    /// Nothing is held that needs releasing on close.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
    }
}
