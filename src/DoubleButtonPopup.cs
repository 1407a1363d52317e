using UnityEngine;
using UI;

/// <summary>
/// A confirmation popup with a left (usually cancel) and a right (usually confirm) button. The
/// parameter's setType says which texts are written; the button events always come from the
/// parameter. Either button closes the popup after its event.
/// </summary>
public class DoubleButtonPopup : UI.Popup
{
	[System.Flags]
	public enum SetType
	{
		Title = 1 << 0,
		/// <summary>The description goes to the short notice label.</summary>
		Notice = 1 << 1,
		/// <summary>The description goes to the detailed text label.</summary>
		Detailed_Text = 1 << 2,
		LeftButtonText = 1 << 3,
		RightButtonText = 1 << 4,
		LeftButton_Text = LeftButtonText,
		RightButton_Text = RightButtonText,
		Both = Title | Notice | LeftButtonText | RightButtonText
	}

	public class Parameter : PopupParameter
	{
		public SetType setType = SetType.Title | SetType.Notice;

		public string title;
		public string description;
		public string leftButtonText;
		public string rightButtonText;

		public System.Action leftButtonClickEvent;
		public System.Action rightButtonClickEvent;
		public System.Action closeButtonCallbackEvent;
	}

	[System.Serializable]
	protected class Panel
	{
		public UILabel LB_title;
		public UILabel LB_notice;
		public UILabel LB_detailedText;
		public UILabel LB_leftButtonText;
		public UILabel LB_rightButtonText;

		public UIButton BTN_leftButton;
		public UIButton BTN_rightButton;
		public UIButton BTN_closeButton;
	}

	[SerializeField]
	protected Panel panel;

	private System.Action onLeftButtonClick;
	private System.Action onRightButtonClick;
	private System.Action onCloseButtonClick;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;

		if ((param.setType & SetType.Title) > 0)
			panel.LB_title.text = param.title;
		if ((param.setType & SetType.Notice) > 0)
			panel.LB_notice.text = param.description;
		if ((param.setType & SetType.Detailed_Text) > 0)
			panel.LB_detailedText.text = param.description;
		if ((param.setType & SetType.LeftButtonText) > 0)
			panel.LB_leftButtonText.text = param.leftButtonText;
		if ((param.setType & SetType.RightButtonText) > 0)
			panel.LB_rightButtonText.text = param.rightButtonText;

		onLeftButtonClick = param.leftButtonClickEvent;
		onRightButtonClick = param.rightButtonClickEvent;
		onCloseButtonClick = param.closeButtonCallbackEvent;
	}

	public void OnLeftButtonClick()
	{
		if (onLeftButtonClick != null)
			onLeftButtonClick();
		onCloseButtonClick = null;
		UIManager.inst.ClosePopup(ID, null);
	}

	public void OnRightButtonClick()
	{
		if (onRightButtonClick != null)
			onRightButtonClick();
		onCloseButtonClick = null;
		UIManager.inst.ClosePopup(ID, null);
	}

	public void OnCloseButtonClick()
	{
		UIManager.inst.ClosePopup(ID, null);
	}

	/// <summary>The close callback runs when the popup closes other than by its two buttons.</summary>
	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		if (onCloseButtonClick != null)
		{
			onCloseButtonClick();
			onCloseButtonClick = null;
		}
	}
}
