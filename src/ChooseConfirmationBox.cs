using System;
using UI;
using UnityEngine;

/// <summary>
/// A question with either one OK button in the middle or confirm and cancel buttons. Confirming
/// runs the callback before the close request; cancelling only closes.
/// </summary>
public class ChooseConfirmationBox : Popup
{
	public enum ButtonState
	{
		OK_CENTER,
		Confirm,
		// Other names the dialogs use for the confirm-and-cancel layout.
		No_Yes = Confirm,
		Both = Confirm,
		ShowBothButton = Confirm,
		BOTH_BTN = Confirm,
		YELLOW_YES_NO = Confirm,
		TwoButtons = Confirm,
		YES_NO = Confirm,
		// Only the text, no button.
		NO_BUTTON = 100
	}

	public class Parameter : PopupParameter
	{
		public string title;
		public string content;
		public string confirmButtonText;
		public string cancelButtonText;
		public ButtonState buttonState;
		public Action onConfirm;
		public Action onCancel;
		public Action onClose;

		// Other names the dialogs use: the text, the left (confirm) button's label and action,
		// and the right (cancel) button's label.
		public string message
		{
			get { return content; }
			set { content = value; }
		}

		public string yesOrOklabel_left
		{
			get { return confirmButtonText; }
			set { confirmButtonText = value; }
		}

		public string nolabel_right
		{
			get { return cancelButtonText; }
			set { cancelButtonText = value; }
		}

		public Action noHandler_left
		{
			get { return onConfirm; }
			set { onConfirm = value; }
		}
	}

	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private UILabel _labelContent;
	[SerializeField]
	private GameObject _rootOkCenter;
	[SerializeField]
	private UILabel _labelOk;
	[SerializeField]
	private GameObject _rootConfirm;
	[SerializeField]
	private UILabel _labelConfirm;
	[SerializeField]
	private UILabel _labelCancel;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_labelTitle.text = _parameter.title;
		_labelContent.text = _parameter.content;
		_rootOkCenter.SetActive(_parameter.buttonState == ButtonState.OK_CENTER);
		_rootConfirm.SetActive(_parameter.buttonState == ButtonState.Confirm);
		_labelOk.text = _parameter.confirmButtonText;
		_labelConfirm.text = _parameter.confirmButtonText;
		_labelCancel.text = _parameter.cancelButtonText;
	}

	/// <summary>Both the OK and the confirm button come here.</summary>
	public void OnConfirmClicked()
	{
		if (_parameter.onConfirm != null)
		{
			_parameter.onConfirm();
		}
		Close();
	}

	public void OnCancelClicked()
	{
		if (_parameter.onCancel != null)
		{
			_parameter.onCancel();
		}
		Close();
	}

	private void Close()
	{
		UIManager.inst.ClosePopup(ID);
		if (_parameter.onClose != null)
		{
			_parameter.onClose();
		}
	}
}
