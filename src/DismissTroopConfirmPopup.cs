/*
 * Confirmation popup opened through the UI manager. OnShow takes a Parameter bundle, casts it and
 * passes its keys and callbacks to Initialize, which sets the localized texts and stores the
 * callbacks. OnOK and OnNo run the matching callback and then OnClose, which asks UIManager to
 * close this popup by its ID.
 */
using UnityEngine;
using UI;
using System;
using I2.Loc;

public class DismissTroopConfirmPopup : Popup
{
    public Action onOK;
    public Action onNO;
    /// <summary>
    /// Bundles everything OnShow needs; callers must pass this type, because the "as" cast in
    /// OnShow yields null for any other UIParameter.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public string titleKey;
        public string contentKey;
        public string okKey;
        public string noKey;
        public System.Action okCallback;
        public System.Action noCallBack;
        public Unit_StatisticsInfo unit;
    }
    [SerializeField]
    private UILabel m_TitleLabel;


    [SerializeField]
    private UILabel m_ContentLabel;   

    [SerializeField]
    private UILabel m_OkayLabel;

    [SerializeField]
    private UIButton m_OkayButton;

    [SerializeField]
    private UILabel m_NoayLabel;

    [SerializeField]
    private UIButton m_NoayButton;

    [SerializeField]
    private UIButton m_CloseButton;
    

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        var param = orgParam as Parameter;
        // The base popup setup runs first, before the labels are filled.
        base.OnShow(orgParam);

        Initialize(param.titleKey, param.contentKey, param.okKey, param.noKey, param.okCallback, param.noCallBack,param.unit);
    }

    public void Initialize(string titleKey, string contentKey, string okKey, string noKey, System.Action okCallback, System.Action noCallBack, Unit_StatisticsInfo unit)
    {
        m_TitleLabel.text = ScriptLocalization.Get(titleKey, true);
        m_ContentLabel.text = ScriptLocalization.Get(contentKey, true);
        m_OkayLabel.text = ScriptLocalization.Get(okKey,true);
        m_NoayLabel.text = ScriptLocalization.Get(noKey, true);

        onOK = okCallback;
        onNO = noCallBack;
    }

    public void OnOK()
    {
        if (onOK != null)
            onOK();

        OnClose();        
    }

    public void OnNo()
    {
        if (onNO != null)
            onNO();
        OnClose();
    }

    public void OnClose()
    {
        // Closing goes through UIManager by this popup's ID, with no extra parameter.
        UIManager.inst.ClosePopup(ID, null);
    }

}
