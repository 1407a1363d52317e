/*
 * A two-button message box with a toggle that lets the player stop it from being shown again.
 * OnShow copies the Parameter texts into both a normal and an inverse button layout and shows only
 * the layout that inverseButtonPosition selects. The left and right handlers run the same
 * callbacks in either layout. The toggle stores 1 or 0 through PlayerPrefsEx under a per-key
 * preference, and the static IsIgnore reads that value back, so code can check it before opening
 * the popup.
 */
using System;
using UI;
using UnityEngine;

public class IgnorableMessageBoxPopup : UI.Popup
{
    public class Parameter : PopupParameter
    {
        public string titleString;
        public string contentString;
        public string leftLabelString;
        public string rightLabelString;
        public System.Action onLeftBtnClick;
        public System.Action onRightBtnClick;
        public bool inverseButtonPosition;        
        public string key = string.Empty;
    }

    

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_ContentLabel;

    [SerializeField]
    private UILabel m_NormalLeftBtnLabel;
    [SerializeField]
    private UILabel m_NormalRightBtnLabel;
    [SerializeField]
    private UILabel m_InverseLeftBtnLabel;
    [SerializeField]
    private UILabel m_InverseRightBtnLabel;
    
    [SerializeField]
    private UIToggle _toggle;

    [SerializeField]
    private GameObject m_RootNormalMode;
    [SerializeField]
    private GameObject m_RootInverseMode;

    Parameter parameter;

    /// <summary>
    /// Prefixes the caller's key; for example, the key "Shop" gives "Ignore_MessageBox_Shop".
    /// </summary>
    public static string GetPlayerPrefKey(string key)
    {
        return "Ignore_MessageBox_" + key;
    }

    public static bool IsIgnore(string key)
    {
        // A missing entry reads as 0, so a box counts as ignored only after the toggle has stored
        // a positive value.
        int ret = PlayerPrefsEx.GetIntByUid(GetPlayerPrefKey(key), 0);
        return 0 < ret;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        parameter = orgParam as Parameter;

        // Exactly one of the two layouts is active, and both receive the same texts below, so
        // either layout shows the same content.
        m_RootNormalMode.SetActive(!parameter.inverseButtonPosition);
        m_RootInverseMode.SetActive(parameter.inverseButtonPosition);
        m_TitleLabel.text = parameter.titleString;
        m_ContentLabel.text = parameter.contentString;
        m_NormalLeftBtnLabel.text = parameter.leftLabelString;
        m_NormalRightBtnLabel.text = parameter.rightLabelString;
        m_InverseLeftBtnLabel.text = parameter.leftLabelString;
        m_InverseRightBtnLabel.text = parameter.rightLabelString;
    }

    public void OnLeftBtnClick()
    {
        if (parameter.onLeftBtnClick != null)
        {
            parameter.onLeftBtnClick();
        }
        UIManager.inst.ClosePopup(ID);
    }

    public void OnRightBtnClick()
    {
        if (parameter.onRightBtnClick != null)
        {
            parameter.onRightBtnClick();
        }
        UIManager.inst.ClosePopup(ID);
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }


    public void OnToggleIgnoreValueChanged()
    {
        // Writes under the key of the current parameter, so OnShow must have run before the toggle
        // changes.
        if (_toggle.value)
        {
            PlayerPrefsEx.SetIntByUid(GetPlayerPrefKey(parameter.key), 1);
        }
        else
        {
            PlayerPrefsEx.SetIntByUid(GetPlayerPrefKey(parameter.key), 0);
        }
    }
}
