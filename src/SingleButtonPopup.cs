/*
 * Shows a one-button popup and fills its title, description, button text and button action from a
 * Parameter in OnShow, with SetType bit flags choosing which fields apply. The main button runs
 * its action, clears the close callback and then closes the popup through UIManager. Because of
 * that order, the close callback is left to run only when the popup closes some other way, such as
 * OnCloseButtonClick.
 */
using UnityEngine;
using UI;

public class SingleButtonPopup : UI.Popup
{
    // 타임이펙트 없이 하나만 보여주는 간단한 팝업
    public enum SetType
    {
        title = 1 << 0,
        description = 1 << 1,
        buttonEvent = 1 << 2,
        buttonText = 1 << 3
    }

    public class Parameter : PopupParameter
    {
        /// <summary>
        /// BASIC_TYPE leaves the button label unchanged. SET_BUTTON_TEXT also applies buttonText.
        /// WARNING_POPUP stores no button action, so the button only plays its sound and closes.
        /// </summary>
        public const SetType BASIC_TYPE = SetType.title|SetType.description|SetType.buttonEvent;
		public const SetType SET_BUTTON_TEXT = SetType.title|SetType.description|SetType.buttonEvent|SetType.buttonText;
        public const SetType WARNING_POPUP = SetType.title|SetType.description;

        public SetType setType = BASIC_TYPE;

        public System.Action buttonClickEvent;
		public string buttonText;

        public string description;
        public string title;
        public System.Action closeButtonCallbackEvent;
    }

    [System.Serializable]
    protected class Panel
    {
        public UILabel LB_title;
        public UILabel LB_description;
        public UILabel LB_buttonText;

        public UIButton BTN_button;
        public UIButton BTN_closeButton;
    }

    [SerializeField]
    private Panel panel;

    private System.Action onButtonClick;
    private System.Action onCloseButtonClick;

    /// <summary>
    /// Leaves onCloseButtonClick set, so the close callback stays pending for OnClose.
    /// </summary>
    public void OnCloseButtonClick()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Cleared after use, so the callback runs at most once per OnShow.
        if (onCloseButtonClick != null)
        {
            onCloseButtonClick();
            onCloseButtonClick = null;
        }
    }

    public void OnButtonClick()
    {
        if (onButtonClick != null)
            onButtonClick();
        // Cleared before closing so OnClose does not also run the close callback after the button
        // action.
        onCloseButtonClick = null;

        AudioManager.Instance.PlaySound("sfx_ui_comfirm", false);
        UIManager.inst.ClosePopup(ID, null);
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;

        // A field whose bit is absent keeps its current label text.
        if ((param.setType & SetType.title) > 0)
            panel.LB_title.text = param.title;

        if ((param.setType & SetType.description) > 0)
            panel.LB_description.text = param.description;

		if ((param.setType & SetType.buttonText) > 0)
			panel.LB_buttonText.text = param.buttonText;

        // Without this bit, onButtonClick keeps whatever an earlier OnShow stored on this
        // instance.
        if ((param.setType & SetType.buttonEvent) > 0)
            onButtonClick = param.buttonClickEvent;

        // Assigned whatever setType is; a null value makes OnClose do nothing extra.
        onCloseButtonClick = param.closeButtonCallbackEvent;
    }
}
