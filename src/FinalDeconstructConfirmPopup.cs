using System;
using UI;
using UnityEngine;

/// <summary>
/// The last check before a building is taken down; confirming passes bInstant back to the caller.
/// </summary>
public class FinalDeconstructConfirmPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public BuildingInfo pinfo;
		public bool bInstant;
		public Action<bool> instanceConfirm;
	}

	[SerializeField]
	private UILabel _labelContent;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_labelContent.text = Utils.XLAT(_parameter.pinfo.Building_LOC_ID);
	}

	public void OnConfirmClicked()
	{
		OnCloseClicked();
		if (_parameter.instanceConfirm != null)
		{
			_parameter.instanceConfirm(_parameter.bInstant);
		}
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
