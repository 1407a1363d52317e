/*
 * Lets the player choose between the new and old support channels and the new FAQ, all through
 * IxnelixHelpshift. The caller's Parameter decides which buttons are active, and a tip line
 * explains when one channel is closed. Click handlers are attached in OnShow and removed in
 * OnClose.
 */
using Ixnelix;
using I2.Loc;
using UI;
using UnityEngine;

public class HelpSettingPopup : Popup
{
    public new class Parameter : PopupParameter
    {
        public bool ShowNew;
        public bool ShowOld;
    }

    [System.Serializable]
    protected class Panel
    {
        public UIButton ButtonNewHelp;
        public UIButton ButtonOldHelp;
        public UIButton ButtonNewFAQ;
        public UILabel LabelHelpTip;
    }

    [SerializeField]
    private Panel panel;

    #region Logic
    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // OnShow needs a Parameter; without one the first field read throws.
        var parameter = orgParam as Parameter;

        panel.ButtonNewHelp.isEnabled = parameter.ShowNew;
        panel.ButtonOldHelp.isEnabled = parameter.ShowOld;
        // The FAQ button belongs to the new channel, so it follows ShowNew.
        panel.ButtonNewFAQ.isEnabled = parameter.ShowNew;

        // The tip is shown only when exactly one channel is open, and it names the closed one.
        // With both open, or both closed, it is blank.
        if (parameter.ShowNew != parameter.ShowOld)
        {
            if (parameter.ShowNew)
            {
                panel.LabelHelpTip.text = ScriptLocalization.Get("account_contact_support_old_closed_description", true);
            }
            else if (parameter.ShowOld)
            {
                panel.LabelHelpTip.text = ScriptLocalization.Get("account_contact_support_new_closed_description", true);
            }
        }
        else
        {
            panel.LabelHelpTip.text = string.Empty;
        }

        panel.ButtonNewFAQ.GetComponentInChildren<UILabel>().text = Utils.XLAT("id_faq");

        // Handlers are assigned, not added, so showing the popup again does not stack them.
        // OnClose sets them to null.
        UIEventListener.Get(panel.ButtonNewHelp.gameObject).onClick = OnButtonNewHelpClicked;
        UIEventListener.Get(panel.ButtonNewFAQ.gameObject).onClick = OnButtonNewFAQClicked;
        UIEventListener.Get(panel.ButtonOldHelp.gameObject).onClick = OnButtonOldHelpClicked;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        UIEventListener.Get(panel.ButtonNewHelp.gameObject).onClick = null;
        UIEventListener.Get(panel.ButtonNewFAQ.gameObject).onClick = null;
        UIEventListener.Get(panel.ButtonOldHelp.gameObject).onClick = null;
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void OnButtonNewHelpClicked(GameObject go)
    {
        DoHelp(true);
    }

    private void OnButtonNewFAQClicked(GameObject go)
    {
        DoFAQ(true);
    }

    private void OnButtonOldHelpClicked(GameObject go)
    {
        DoHelp(false);
    }

    private void DoHelp(bool isNew)
    {
        // true selects the new support channel and false the old one. DoFAQ passes the same flag
        // for the FAQ.
        IxnelixHelpshift.Instance.ShowHelp(isNew);
    }

    private void DoFAQ(bool isNew)
    {
        IxnelixHelpshift.Instance.ShowFAQs(isNew);
    }
    #endregion
}
