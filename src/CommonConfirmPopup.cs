using System;
using UI;
using UnityEngine;

/// <summary>
/// A confirmation with a title, a text and one confirm button; closing it any other way does
/// nothing more.
/// </summary>
public class CommonConfirmPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public string title;
		public string content;
		public string confirmButtonText;
		public Action onOkayCallback;
	}

	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private UILabel _labelContent;
	[SerializeField]
	private UILabel _labelConfirm;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_labelTitle.text = _parameter.title;
		_labelContent.text = _parameter.content;
		_labelConfirm.text = _parameter.confirmButtonText;
	}

	/// <summary>The callback runs before the close request.</summary>
	public void OnOkayClicked()
	{
		if (_parameter.onOkayCallback != null)
		{
			_parameter.onOkayCallback();
		}
		OnCloseClicked();
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
