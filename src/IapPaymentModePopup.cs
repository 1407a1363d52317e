/*
 * Popup that asks the player to choose Alipay or WeChat payment and reports the choice through the
 * callback in its Parameter. The Alipay row is shown only while the static AlipayEnabled flag is
 * true. Each button, close included, calls the callback first (close passes None) and then closes
 * the popup.
 */
using System;
using UI;
using UnityEngine;

public class IapPaymentModePopup : Popup
{
	public enum PaymentMode
	{
		None = 0,
		Alipay,
		Wechat,
	}

	public static bool AlipayEnabled = false;

	public class Parameter : Popup.PopupParameter
	{
		public Action<PaymentMode> Callback;
	}

	[SerializeField] private UITable _tableContainer;
	[SerializeField] private GameObject _rootAlipay;

	private Parameter _parameter = null;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);

		// If the parameter is of any other type, _parameter is null and the buttons close the
		// popup without calling back.
		_parameter = orgParam as Parameter;

		UpdateUI();
	}

	protected void UpdateUI()
	{
		_rootAlipay.SetActive(AlipayEnabled);

		_tableContainer.Reposition();
	}

	public void OnButtonAlipayClicked()
	{
		if (_parameter != null && _parameter.Callback != null)
		{
			_parameter.Callback(PaymentMode.Alipay);
		}

		UIManager.inst.ClosePopup(ID);
	}

	public void OnButtonWechatClicked()
	{
		if (_parameter != null && _parameter.Callback != null)
		{
			_parameter.Callback(PaymentMode.Wechat);
		}

		UIManager.inst.ClosePopup(ID);
	}

	public void OnButtonCloseClicked()
	{
		if (_parameter != null && _parameter.Callback != null)
		{
			_parameter.Callback(PaymentMode.None);
		}

		UIManager.inst.ClosePopup(ID);
	}
}
