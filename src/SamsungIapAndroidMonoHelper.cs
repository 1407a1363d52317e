/*
 * Receives plugin callbacks addressed to the helper object by name and hands each result string
 * unchanged to the payment wrapper singleton; the second component forwards another wrapper's buy
 * callback the same way.
 */
using UnityEngine;

// Callback helper for samsung IAP
public class SamsungIapAndroidMonoHelper : MonoBehaviour
{
	private void OnPaymentCallback(string result)
	{
		SamsungIapAndroid.Instance.OnPaymentCallback (result);
	}

	private void OnGetInboxListCallback(string result)
	{
		SamsungIapAndroid.Instance.OnGetInboxListCallback (result);
	}

	private void OnGetItemListCallback(string result)
	{
		SamsungIapAndroid.Instance.OnGetItemListCallback (result);
	}

}

public class U8IAPMonoHelper : MonoBehaviour
{
	private void OnCallWechatBuyCallback(string result)
	{
		U8IapAndroid.Instance.OnCallU8BuyCallback (result);
	}
}
