// Stand-in for the Java side of the store SDKs the app's store wrappers call through the engine's
// AndroidJavaObject bridge: the app's Alipay, WeChat Pay and Samsung IAP facades (in the package of
// the app's bundle id) and OneStore's request adapter. No store is reached from this machine: each
// store takes the purchase and answers that it was not paid (the user left the payment), the way its
// SDK answers, by a UnitySendMessage to the GameObject and method the game named. The Samsung and
// OneStore stores list no items for the app. Only tests set StoreAccount.Pays, to have a store pay.
using System;
using System.Collections.Generic;
using com.unity3d.player;
using Newtonsoft.Json;
using UnityEngine;

namespace com.game.client
{
	/// <summary>The store account of the device: it never pays unless a test says so.</summary>
	public static class StoreAccount
	{
		public static bool Pays;

		public static string Answer(object message)
		{
			return JsonConvert.SerializeObject(message);
		}
	}

	public class AlipayFacade
	{
		public static bool SandBox;

		public static void SetSandBoxMode()
		{
			SandBox = true;
		}

		public static void Pay(UnityPlayerActivity activity, string orderInfo, string userData, string gameObject, string method)
		{
			Debug.Log("AlipayFacade: pay " + orderInfo);
			// 9000: paid; 6001: the user left the payment.
			Dictionary<string, object> result = new Dictionary<string, object> { { "resultStatus", StoreAccount.Pays ? "9000" : "6001" }, { "memo", StoreAccount.Pays ? "" : "cancelled" } };
			UnityPlayer.UnitySendMessage(gameObject, method, StoreAccount.Answer(new Dictionary<string, object> { { "status", StoreAccount.Pays ? "1" : "0" }, { "user_data", userData }, { "alipay_result", result } }));
		}
	}

	public class WechatFacade
	{
		static string _appId;

		public static bool IsPaymentSupported()
		{
			return _appId != null;
		}

		public static void Init(UnityPlayerActivity activity, string appId)
		{
			_appId = appId;
		}

		public static void Pay(string payReq, string userData, string gameObject, string method)
		{
			Debug.Log("WechatFacade: pay " + payReq + " for app " + _appId);
			// errCode 0: paid; -2: the user left the payment.
			Dictionary<string, object> result = new Dictionary<string, object> { { "errCode", StoreAccount.Pays ? 0 : -2 } };
			UnityPlayer.UnitySendMessage(gameObject, method, StoreAccount.Answer(new Dictionary<string, object> { { "status", StoreAccount.Pays ? "1" : "0" }, { "user_data", userData }, { "wechatpay_result", result } }));
		}
	}

	public class SamsungIapFacade
	{
		static string _gameObject;
		static int _purchases;

		public static void init(UnityPlayerActivity activity, string gameObject, int mode)
		{
			_gameObject = gameObject;
		}

		public static void doGetItemList()
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnGetItemListCallback", StoreAccount.Answer(new Dictionary<string, object> { { "status", "ok" }, { "arrayList", "[]" } }));
		}

		public static void doGetInboxList(int startNum, int endNum, string startDate, string endDate)
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnGetInboxListCallback", StoreAccount.Answer(new Dictionary<string, object> { { "status", "ok" }, { "arrayList", "[]" } }));
		}

		public static void doPurchase(string itemId)
		{
			Debug.Log("SamsungIapFacade: purchase " + itemId);
			if (!StoreAccount.Pays)
			{
				UnityPlayer.UnitySendMessage(_gameObject, "OnPaymentCallback", StoreAccount.Answer(new Dictionary<string, object> { { "status", "fail" }, { "err_msg", "Payment canceled" } }));
				return;
			}
			string paymentId = "samsung-" + ++_purchases;
			Dictionary<string, object> purchase = new Dictionary<string, object> { { "mItemId", itemId }, { "mPaymentId", paymentId }, { "mPurchaseId", paymentId }, { "mPurchaseDate", DateTime.Now.ToString("yyyyMMdd") } };
			UnityPlayer.UnitySendMessage(_gameObject, "OnPaymentCallback", StoreAccount.Answer(new Dictionary<string, object> { { "status", "ok" }, { "purchaseVo", StoreAccount.Answer(purchase) } }));
		}
	}
}

namespace com.onestore.iap.unity
{
	public class RequestAdapter
	{
		readonly string _gameObject;
		int _requests;

		public RequestAdapter(string gameObject, UnityPlayerActivity activity, bool debug)
		{
			_gameObject = gameObject;
		}

		public void requestProductInfo(bool background, string appId)
		{
			Dictionary<string, object> result = new Dictionary<string, object> { { "code", "0000" }, { "message", "" }, { "count", 0 }, { "product", new object[0] } };
			com.unity3d.player.UnityPlayer.UnitySendMessage(_gameObject, "CommandResponse", Answer("request_product_info", result));
		}

		public void requestPayment(string appId, string productId, string productName, string tid, string bpInfo)
		{
			Debug.Log("RequestAdapter: payment " + productId + " tid " + tid);
			if (com.game.client.StoreAccount.Pays)
			{
				Dictionary<string, object> result = new Dictionary<string, object> { { "code", "0000" }, { "message", "" }, { "txid", tid } };
				com.unity3d.player.UnityPlayer.UnitySendMessage(_gameObject, "PaymentResponse", Answer("purchase", result));
				return;
			}
			Dictionary<string, object> error = new Dictionary<string, object> { { "requestId", (++_requests).ToString() }, { "errorCode", "9100" }, { "errorMessage", "payment cancelled" } };
			com.unity3d.player.UnityPlayer.UnitySendMessage(_gameObject, "PaymentError", com.game.client.StoreAccount.Answer(error));
		}

		string Answer(string method, Dictionary<string, object> result)
		{
			return com.game.client.StoreAccount.Answer(new Dictionary<string, object> { { "api_version", "1" }, { "identifier", (++_requests).ToString() }, { "method", method }, { "result", result } });
		}
	}
}
