using System;
using UI;
using UnityEngine;

/// <summary>
/// Asks before spending gold: the description, the price (red when the player has less gold) and a
/// confirm button. Confirming without enough gold offers the store instead of the action.
/// </summary>
public class GoldConsumePopup : Popup
{
	public class Parameter : PopupParameter
	{
		public string description;
		public int goldNum;
		public Action confirmButtonClickEvent;
	}

	[SerializeField]
	private UILabel _labelDescription;
	[SerializeField]
	private UILabel _labelGold;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_labelDescription.text = _parameter.description;
		_labelGold.text = Utils.FormatThousands(_parameter.goldNum.ToString());
		_labelGold.color = HasEnoughGold ? Color.white : Color.red;
	}

	private bool HasEnoughGold
	{
		get { return PlayerData.inst.userData.currency.gold >= _parameter.goldNum; }
	}

	public void OnConfirmClicked()
	{
		OnCloseClicked();
		if (!HasEnoughGold)
		{
			Utils.ShowNotEnoughGoldTip();
			return;
		}
		if (_parameter.confirmButtonClickEvent != null)
		{
			_parameter.confirmButtonClickEvent();
		}
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
