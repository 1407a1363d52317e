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
		Confirm
	}

	public class Parameter : PopupParameter
	{
		public string title;
		public string content;
		public string confirmButtonText;
		public string cancelButtonText;
		public ButtonState buttonState;
		public Action onConfirm;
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
		OnCancelClicked();
	}

	public void OnCancelClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
