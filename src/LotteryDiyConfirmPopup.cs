/*
 * Shows a generic confirm popup whose title, body and button label come from its Parameter, and
 * runs the caller's okay or close callback after the popup is closed.
 */
using System;
using UI;

public class LotteryDiyConfirmPopup : Popup {

	public UILabel titleText;
	public UILabel contentText;
	public UILabel buttonText;

	private string _title;
	private string _content;
	private string _buttonText;

	private Action _onOkayButtonPressed;
	private Action _onCloseButtonPressed;

	public class Parameter : PopupParameter
	{
		public string title;
		public string content;
		public string buttonText;
		public Action onOkayButtonPressed;
		public Action onCloseButtonPressed;
	}

	public override void OnShow(UIControler.UIParameter orgParam) {
		base.OnShow (orgParam);

		// Without a Parameter, the texts and callbacks from the previous show stay in place.
		Parameter param = orgParam as Parameter;
		if (param != null) {
			_title = param.title;
			_content = param.content;
			_buttonText = param.buttonText;
			_onOkayButtonPressed = param.onOkayButtonPressed;
			_onCloseButtonPressed = param.onCloseButtonPressed;
		}

		UpdateUI ();
	}

	#region UI_RELATIVE

	/// <summary>
	/// The popup is closed before the callback runs, so a callback that opens another popup is not
	/// closed along with this one.
	/// </summary>
	public void OnOkayBtnPressed()
	{
		UIManager.inst.ClosePopup (ID);

		if (_onOkayButtonPressed != null)
			_onOkayButtonPressed.Invoke ();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup (ID);

		if (_onCloseButtonPressed != null)
			_onCloseButtonPressed.Invoke ();
	}

	#endregion

	#region UI_FLOW

	private void UpdateUI() {
		titleText.text = _title;
		contentText.text = _content;
		buttonText.text = _buttonText;
	}

	#endregion
}
