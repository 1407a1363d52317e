/*
 * A two-button popup driven by a Parameter. OnShow copies the four texts to its labels and keeps
 * the Parameter. Each side button runs its own callback, if one is set, before closing this popup
 * by ID through the UI manager. The close button closes the popup without running either callback.
 */
using UI;
using UnityEngine;
using System;

public class MessageBoxWith2ButtonsPopup : UI.Popup
{
    public class Parameter : PopupParameter
    {
        public string titleString;
        public string contentString;
        public string leftLabelString;
        public string rightLabelString;
        public System.Action onLeftBtnClick;
        public System.Action onRightBtnClick;
    }

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_ContentLabel;
    [SerializeField]
    private UILabel m_LeftBtnLabel;
    [SerializeField]
    private UILabel m_RightBtnLabel;
    [SerializeField]
    private UIButton m_CloseButton;

    Parameter parameter;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        
        // Kept so the click handlers can reach the callbacks later; a non-Parameter argument would
        // leave it null.
        parameter = orgParam as Parameter;

        m_TitleLabel.text = parameter.titleString;
        m_ContentLabel.text = parameter.contentString;
        m_LeftBtnLabel.text = parameter.leftLabelString;
        m_RightBtnLabel.text = parameter.rightLabelString;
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
}
