using System;
using UI;
using UnityEngine;

/// <summary>
/// Asks how to take a building down: normally (takes half its build time) or at once. Each
/// choice closes the popup and hands on to the caller's callback.
/// </summary>
public class DestroyConfirmPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public BuildingInfo info;
		public Action normalConfirm;
		public Action instanceConfirm;
	}

	[SerializeField]
	private UILabel _labelBuildingName;
	[SerializeField]
	private UILabel _labelNormalTime;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_labelBuildingName.text = Utils.XLAT(_parameter.info.Building_LOC_ID);
		_labelNormalTime.text = Utils.FormatTime((long)(_parameter.info.Build_Time / 2d));
	}

	public void OnNormalClicked()
	{
		OnCloseClicked();
		if (_parameter.normalConfirm != null)
		{
			_parameter.normalConfirm();
		}
	}

	public void OnInstantClicked()
	{
		OnCloseClicked();
		if (_parameter.instanceConfirm != null)
		{
			_parameter.instanceConfirm();
		}
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
