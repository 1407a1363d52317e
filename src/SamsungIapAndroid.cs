/*
 * Sells in-app items through an Android store plugin reached by a Java facade class, and confirms
 * every purchase with the game's payment server before telling the game. StartHelper starts the
 * plugin and asks for the item list. The item list callback publishes prices to the game object
 * and then queries the store's purchase inbox, whose entries are posted again for confirmation. A
 * purchase goes from Buy through the plugin's payment callback to an HTTP post, and the server's
 * reply decides between success and error. Payment ids still awaiting confirmation and the day of
 * the last confirmation are kept in JSON files under the persistent data path, so they survive
 * restarts.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine;
using Ixnelix;
using Ixnelix.Abstract;

using SamsungIap.Model;
using Ixnelix.Communication;

using Pathfinding.Serialization.JsonFx;

public class SamsungIapAndroid : BasePaymentWrapper
{

	private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
	private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";

	private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
	private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";

	/// <summary>
	/// Every failure sends this same fixed payload, whatever its cause.
	/// </summary>
	private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";



	private const int IAP_MODE_TEST_SUCCESS = 1;
	private const int IAP_MODE_TEST_FAIL = -1;
	private const int IAP_MODE_COMMERCIAL = 0;

	/// <summary>
	/// First and last inbox entry asked for, sent together with the date window in
	/// CallGetInboxList.
	/// </summary>
	private const int CONSULT_START_NUM = 1;
	private const int CONSULT_END_NUM = 10;

	/// <summary>
	/// Day of the last confirmed purchase as yyyyMMdd, or null when none was ever saved; it opens
	/// the inbox query window.
	/// </summary>
	private string _lastPurchasedDate = null;

	/// <summary>
	/// Whole contents of the last-purchase file; each save rewrites all of it, so other keys read
	/// from the file are kept.
	/// </summary>
	private Dictionary<string, string> _localSavedData = new Dictionary<string, string>();

	// key:value == paymentId:throughCargo
	private Dictionary<string, string> _unconfirmedPaymentRecord = new Dictionary<string, string>();

	/// <summary>
	/// Store items by item id, filled from the item list; the first entry for an id wins and later
	/// duplicates are ignored.
	/// </summary>
	private Dictionary<string, ItemVo> _allItemVo = new Dictionary<string, ItemVo>();

	/// <summary>
	/// Last through-cargo given to Buy for each product; buying the same product again overwrites
	/// it.
	/// </summary>
	private Dictionary<string, string> productId2ThroughCargoDict = new Dictionary<string, string>();

	SamsungIapAndroidMonoHelper _monoHelper;
	
	/// <summary>
	/// Creates the persistent callback object before anything else, because init hands the plugin
	/// this object's name for its replies. It then loads saved state from disk, so the inbox retry
	/// can reuse stored through-cargos.
	/// </summary>
	public SamsungIapAndroid()
	{

		GameObject samsungIapAndroidMonoHelperGameObject = new GameObject("SamsungIapAndroidMonoHelper");
		UnityEngine.Object.DontDestroyOnLoad(samsungIapAndroidMonoHelperGameObject);
		this._monoHelper = samsungIapAndroidMonoHelperGameObject.AddComponent<SamsungIapAndroidMonoHelper>();
		
		LoadLastPurchasedDate();
		LoadUnconfirmedPaymentRecords();
	}

	private static readonly object locker = new object();
	private static SamsungIapAndroid _instance;

	/// <summary>
	/// The saved purchase day, or seven days before now if none was saved, both as yyyyMMdd. The
	/// window always ends today.
	/// </summary>
	private string ConsultStartDate 
	{
		get
		{ 
			if (_lastPurchasedDate == null) 
			{
				DateTime startDate = DateTime.Now.AddDays((double)-7);
				return startDate.ToString("yyyyMMdd");
			}
			return _lastPurchasedDate;
		}
	}

	public override bool GetSubsRenewing(string productId)
	{
		return false;
	}

	public override bool CanCheckSubs()
	{
		return false;
	}

	public override void RestoreIAPCompletedTransactions()
	{
	}

	private string ConsultEndDate 
	{
		get 
		{
			return DateTime.Now.ToString("yyyyMMdd");
		
		}
	}

	/// <summary>
	/// A missing file leaves the defaults. A present file replaces the whole dictionary, and the
	/// date is taken only when its key exists.
	/// </summary>
	private void LoadLastPurchasedDate()
	{
		if (File.Exists(LastPurchasedCacheFilePath))
		{
			string text = File.ReadAllText(LastPurchasedCacheFilePath);
			SamsungIapLog(string.Format("LoadLastPurchasedDate {0}", text));
			_localSavedData = JsonReader.Deserialize<Dictionary<string, string>>(text);
			if (_localSavedData.ContainsKey("last_purchase_date"))
			{
				_lastPurchasedDate = _localSavedData["last_purchase_date"];
			}
		}
	}

	/// <summary>
	/// Stamps today rather than the purchase's own date, so the next inbox query starts from the
	/// day of the latest confirmation.
	/// </summary>
	private void SaveLastPurchasedDate()
	{
		_lastPurchasedDate = DateTime.Now.ToString("yyyyMMdd");

		_localSavedData["last_purchase_date"] = _lastPurchasedDate;
		string jsonString = Utils.Object2Json(_localSavedData);
		SamsungIapLog(string.Format("Save local data: {0}", jsonString));
		File.WriteAllText(LastPurchasedCacheFilePath, jsonString);
	}

	private string LastPurchasedCacheFilePath
	{
		get
		{
			return Path.Combine (Application.persistentDataPath, "samsungiap_last_purchase.json");
		}
	}

	/// <summary>
	/// A repeated payment id keeps its first through-cargo and skips the disk write. Each change
	/// rewrites the whole file.
	/// </summary>
	private void AddUnconfirmedPaymentRecord(string paymentId, string throughCargo)
	{
		if (_unconfirmedPaymentRecord.ContainsKey(paymentId))
		{
			return;
		}

		_unconfirmedPaymentRecord.Add(paymentId, throughCargo);
		SaveUnconfirmedPaymentRecords();
	}

	private void RemoveUnconfirmedPaymentRecord(string paymentId)
	
	{
		if (_unconfirmedPaymentRecord.ContainsKey(paymentId))
		{
			_unconfirmedPaymentRecord.Remove(paymentId);
			SaveUnconfirmedPaymentRecords();
		}
	}

	private void LoadUnconfirmedPaymentRecords()
	{
		if (File.Exists(UnconfirmPaymentsCacheFilePath))
		{
			string text = File.ReadAllText(UnconfirmPaymentsCacheFilePath);
			SamsungIapLog(string.Format("LoadUnconfirmedRequestedProducts {0}", text));
			_unconfirmedPaymentRecord = JsonReader.Deserialize<Dictionary<string, string>>(text);
		}
	}

	private void SaveUnconfirmedPaymentRecords()
	{
		string jsonString = Utils.Object2Json(_unconfirmedPaymentRecord);
		File.WriteAllText(UnconfirmPaymentsCacheFilePath, jsonString);
	}

	private string UnconfirmPaymentsCacheFilePath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, "samsungiap.json");
		}
	}

	/// <summary>
	/// Returns null for ids not in the item list, for example before the list has arrived.
	/// </summary>
	private ItemVo GetItemVo(string productId)
	{
		if (_allItemVo.ContainsKey(productId))
		{
			return _allItemVo[productId];
		}

		return null;
	}

	public static SamsungIapAndroid Instance
	{
		get 
		{
			if (_instance == null) 
			{
				lock (locker)
				{
					_instance = new SamsungIapAndroid();
				}
			}
			return _instance;
		}
	}

	private string _targetGameObjectName;
	private GameObject _targetGameObject;
	/// <summary>
	/// Looked up by name on first use and cached once found. While nothing matches, it stays null
	/// and the search repeats on each access, so SetGameObject must come before any result is
	/// broadcast.
	/// </summary>
	public GameObject TargetGameObject 
	{
		get 
		{
			if (_targetGameObject == null) 
			{
				_targetGameObject = GameObject.Find (_targetGameObjectName);
			}
			return _targetGameObject;
		}
	}

	public override void SetGameObject (string gameObjectName)
	{
		_targetGameObjectName = gameObjectName;
	}

	public override bool CanMakePurchases ()
	{
		return true;
	}

	/// <summary>
	/// Both plugin calls are queued on the Android UI thread in this order. The inbox query is
	/// started by the item list callback, not from here.
	/// </summary>
	public override void StartHelper ()
	{
		SamsungIapLog ("StartHelper");


		CallSamsungIapInit();

		CallInitItemList (); 
	}
	private string IapFacadeClassName 
	{
		get 
		{
			string bundleId = SettingReader.Instance.GetBundleID();
			return (bundleId + ".SamsungIapFacade");
		}
	}

	/// <summary>
	/// Passes the helper object's name so that the plugin's replies reach
	/// SamsungIapAndroidMonoHelper, and selects commercial mode.
	/// </summary>
	private void CallSamsungIapInit()
	{
		SamsungIapLog("CallSamsungIapInit");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
     		{
			AndroidJavaClass jo = new AndroidJavaClass(IapFacadeClassName);
			jo.CallStatic("init", unityActivity, "SamsungIapAndroidMonoHelper", IAP_MODE_COMMERCIAL);
		}));		
	}

	private void CallInitItemList()
	{
		SamsungIapLog("CallIapItemList");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			AndroidJavaClass jo = new AndroidJavaClass(IapFacadeClassName);
			jo.CallStatic("doGetItemList");
		}));	
	}

	/// <summary>
	/// Asks for inbox entries CONSULT_START_NUM to CONSULT_END_NUM from ConsultStartDate to today.
	/// The reply arrives in OnGetInboxListCallback.
	/// </summary>
	private void CallGetInboxList()
	{

		SamsungIapLog("CallGetInboxList");

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			AndroidJavaClass jo = new AndroidJavaClass(IapFacadeClassName);
			jo.CallStatic("doGetInboxList", CONSULT_START_NUM, CONSULT_END_NUM, ConsultStartDate, ConsultEndDate);
		}));	
	}

	public override void Buy (string productId, string throughCargo)
	{
		D.error("have not implement");
	}

	/// <summary>
	/// Sets uid to the current account id and appservid to the fourth '|' part of the cargo. For
	/// "u|t|j|42", appservid is "42". With fewer than four parts, an empty cargo included, an error
	/// is logged and appservid is empty.
	/// </summary>
	private Hashtable GetReceiptParamFromThroughCargon(string throughCargon)
	{
		Hashtable param = new Hashtable ();
		param["uid"] = AccountManager.Instance.IxnelixID;
		string[] cargon = throughCargon.Split('|');
		if (cargon.Length >= 4) 
		{
			param["appservid"] = cargon[3];
		}
		else 
		{
			D.error("GetReceiptParamFromThroughCargon Error");
			param["appservid"] = string.Empty;
		}
		return param;
	}

	// ThourghCargo is in format of UUID|tid|json|serverid (ex:1234567|abcedf|{‘product_id’:’’}|456)
	public override void Buy (string productId, string serverId, string throughCargo)
	{
		// The cargo is stored by product id before the purchase starts, because the payment
		// callback finds it again by the purchased item id.
		SamsungIapLog (string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
		productId2ThroughCargoDict[productId] = throughCargo;
		CallPayment (productId);
	
	}

	/// <summary>
	/// Shows a full-screen blocker while the engine is ready, then posts through a new persistent
	/// HttpPostProcessor. The same table is passed as user data and comes back in the callback.
	/// </summary>
	private void RequestOrderConfirm (Hashtable param)
	{
		if (GameEngine.IsReady()) 
		{
			UI.UIManager.inst.ShowSystemBlocker("FullScreenWait", null);
		}
		
		GameObject helperObj = new GameObject();
		UnityEngine.Object.DontDestroyOnLoad(helperObj);
		HttpPostProcessor hpp = helperObj.AddComponent<HttpPostProcessor>();
		hpp.DoPost (PaymentConfirmUrl, param, param, OnOrderConfirmCallback);
	}

	/// <summary>
	/// Hides the blocker in every case. Each key of the reply's data table is treated as a payment
	/// id. Status "1" reports success with the product and stored cargo, traces analytics, drops
	/// the record and stamps today. Status "2" drops the record and stamps today without telling
	/// the game. Any other status broadcasts an error and keeps the record, so a later inbox query
	/// posts it again. A failed post only logs and leaves every record in place.
	/// </summary>
	private void OnOrderConfirmCallback(bool result, Hashtable data, Hashtable userData)
	{

		if (GameEngine.IsReady ()) 
		{
			UI.UIManager.inst.HideSystemBlocker("FullScreenWait", null);
		}

		SamsungIapLog (string.Format("OnOrderConfirmCallback {0} {1} {2}", result, (data != null) ? Utils.Object2Json(data) : "null", (userData != null) ? Utils.Object2Json(userData) : "null"));
		if (result) 
		{
			if (data.ContainsKey("data") && data["data"] != null) 
			{
				Hashtable dataOfData = data["data"] as Hashtable;
				foreach (object key in dataOfData.Keys)
				{
					string thorughCargoKey = key as string;
					Hashtable valueOfDataoOfData = dataOfData[thorughCargoKey] as Hashtable;

					//status = 1 success
					if (valueOfDataoOfData.ContainsKey("status") && valueOfDataoOfData["status"].ToString() == "1") 
					{

						string productId = valueOfDataoOfData ["product_id"] as string;
						Dictionary<string, object> messageFromCallback = new Dictionary<string, object>();
						messageFromCallback.Add ("product_id", productId);
						string throughCargo = string.Empty;
						if (_unconfirmedPaymentRecord.ContainsKey(thorughCargoKey)) 
						{
							throughCargo = _unconfirmedPaymentRecord [thorughCargoKey];
						}
						messageFromCallback.Add ("through_cargo", throughCargo);
						TargetGameObject.BroadcastMessage (FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, HSMiniJSON.Json.Serialize(messageFromCallback));

						TracePaymentBIEvent(thorughCargoKey, productId);
						RemoveUnconfirmedPaymentRecord(thorughCargoKey);
						SaveLastPurchasedDate();
					} 
					else if (valueOfDataoOfData.ContainsKey("status") && valueOfDataoOfData["status"].ToString() == "2") 
					{
						RemoveUnconfirmedPaymentRecord(thorughCargoKey);
						SaveLastPurchasedDate();
					}
					else
					{
						TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
					}
				}
			}
		} else 
		{
			SamsungIapLog("OnOrderConfirmCallback failed");
		}
	}

	/// <summary>
	/// Needs the item from the stored list for price, currency and name. Any exception, such as one
	/// from a product missing from that list, is caught and logged, so the confirmation steps after
	/// this call still run.
	/// </summary>
	private void TracePaymentBIEvent(string paymentId, string productId)
	{
		try
		{
			if (IxnelixSdk.Instance.IsSdkInstalled ()) 
			{
				Dictionary<string, object> paymentBIEvent = new Dictionary<string, object> ();
				ItemVo item = GetItemVo (productId);
				paymentBIEvent.Add("amount", item.mItemPrice.ToString());
				paymentBIEvent.Add("currency", item.mCurrencyCode);
				paymentBIEvent.Add("iap_product_id", item.mItemId);
				paymentBIEvent.Add("iap_product_name", item.mItemName);
				paymentBIEvent.Add("transaction_id", paymentId);
				paymentBIEvent.Add("payment_processor", "samsungiap");
				paymentBIEvent.Add("d_currency_received_type", "point");
				
				SamsungIapLog (string.Format("TracePaymentBIEvent" ));
				
				IxnelixBi.Instance.TraceEvent("payment", HSMiniJSON.Json.Serialize(paymentBIEvent));
			}
			else 
			{
				SamsungIapLog (string.Format("TracePaymentBIEvent exception: {0}", "IxnelixSdk.Instance.IsSdkInstalled() == false"));
			}
		}
		catch (Exception e)
		{
			SamsungIapLog (string.Format("TracePaymentBIEvent exception: {0}", string.IsNullOrEmpty(e.Message) ? "unknow" : e.Message));
		}
	}

	public override void SetCurrencyWhitelist(string whitelist)
	{
	}

	/// <summary>
	/// Starts the store's purchase flow for one product; the outcome arrives in OnPaymentCallback.
	/// </summary>
	private void CallPayment(string productId)
	{
		SamsungIapLog (string.Format("DoPurchase product_id {0}", productId));
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			AndroidJavaClass jo = new AndroidJavaClass(IapFacadeClassName);
			jo.CallStatic("doPurchase", productId);
		}));
	}
	
	/// <summary>
	/// On status "ok" with a purchase record, builds one order from it and the cargo stored by Buy,
	/// posts it, and saves the payment id as unconfirmed for the inbox retry. Any other status, or
	/// JSON that doesn't parse to a table, broadcasts the error payload. An "ok" without purchaseVo
	/// does nothing.
	/// </summary>
	public void OnPaymentCallback(string result)
	{		
		SamsungIapLog (string.Format("OnPaymentCallback result: {0}", result));
		Hashtable jsonObj = Utils.Json2Object (result, true) as Hashtable;
		if (jsonObj != null && jsonObj.ContainsKey ("status") && jsonObj ["status"].ToString () == "ok") 
		{
			if (jsonObj.ContainsKey("purchaseVo"))
			{
				string purchaseVoJsonString = jsonObj["purchaseVo"] as string;
				PurchaseVo purchaseVo = JsonReader.Deserialize<PurchaseVo>(purchaseVoJsonString);
				SamsungIapLog(purchaseVo.ToString());
				
				string throughCargoDefault = string.Empty;
				if (productId2ThroughCargoDict.ContainsKey(purchaseVo.mItemId))
				{
					throughCargoDefault = productId2ThroughCargoDict[purchaseVo.mItemId];
				}

				Hashtable param = GetReceiptParamFromThroughCargon (throughCargoDefault);
				// The order list itself goes as one JSON string under "orders", next to appid,
				// udid, uid and appservid.
				param.Add ("appid", AppId);
				param.Add ("udid", IxnelixSdkUtils.Instance.GetAndroidID ());

				ArrayList ordersArray = new ArrayList ();
				Hashtable orderDict = new Hashtable ();
				orderDict.Add ("product_id", purchaseVo.mItemId);
				orderDict.Add ("through_cargo", throughCargoDefault);
				orderDict.Add ("amount", purchaseVo.mItemPrice);
				orderDict.Add ("currency_code", purchaseVo.mCurrencyCode);
				orderDict.Add ("country_code", IxnelixSdkUtils.Instance.GetCountry());
				orderDict.Add ("payment_id", purchaseVo.mPaymentId);
				orderDict.Add ("purchase_id", purchaseVo.mPurchaseId);
				ordersArray.Add (orderDict);
				
				string orderBody = Utils.Object2Json (ordersArray);
				param.Add ("orders", orderBody);
				
				this.RequestOrderConfirm (param);
				
				AddUnconfirmedPaymentRecord(purchaseVo.mPaymentId, throughCargoDefault);
			}

		} 
		else 
		{
			TargetGameObject.BroadcastMessage (FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
			if (jsonObj != null && jsonObj.ContainsKey("err_msg")) 
			{
				SamsungIapLog (string.Format("samsung payment return failed, error msg:{0}", jsonObj["err_msg"]));
			}
		}

	}

	/// <summary>
	/// Sends every inbox entry in one post. uid and appservid come from the first entry's stored
	/// cargo and apply to the whole batch. Entries with no local record go with an empty cargo. An
	/// empty inbox posts nothing.
	/// </summary>
	public void OnGetInboxListCallback (string result)
	{
		SamsungIapLog (string.Format ("OnGetInboxListCallback({0})", result));
		Hashtable jsonObj = Utils.Json2Object (result, true) as Hashtable;
		if (jsonObj != null && jsonObj.ContainsKey ("status") && jsonObj ["status"].ToString () == "ok") 
		{
			if (jsonObj.ContainsKey("arrayList"))
			{
				string arrayListJsonString = jsonObj["arrayList"] as string;
				ArrayList arruyList = JsonReader.Deserialize<ArrayList>(arrayListJsonString);
				Hashtable param = null;
				ArrayList ordersArray = new ArrayList();
				foreach (object o in arruyList) 
				{
					string jsonString = o as string;
					SamsungIapLog(string.Format("Inbox Json: {0}", jsonString));
					InboxVo inboxVo = JsonReader.Deserialize<InboxVo>(jsonString);
					SamsungIapLog(string.Format("Inbox ToString: {0}", inboxVo.ToString()));
				
					string throughCargoDefault = string.Empty;
					if (_unconfirmedPaymentRecord.ContainsKey(inboxVo.mPaymentId))
					{
						throughCargoDefault = _unconfirmedPaymentRecord[inboxVo.mPaymentId];
					}
				
					if (param == null) 
					{
						param = GetReceiptParamFromThroughCargon (throughCargoDefault);
						param.Add("appid", AppId);
						param.Add("udid", IxnelixSdkUtils.Instance.GetAndroidID());
					}
	
					Hashtable orderDict = new Hashtable ();
					orderDict.Add ("product_id", inboxVo.mItemId);
					orderDict.Add ("through_cargo", throughCargoDefault);
					orderDict.Add ("amount", inboxVo.mItemPrice);
					orderDict.Add ("currency_code", inboxVo.mCurrencyCode);
					orderDict.Add ("country_code", IxnelixSdkUtils.Instance.GetCountry());
					orderDict.Add ("payment_id", inboxVo.mPaymentId);
					orderDict.Add ("purchase_id", inboxVo.mPurchaseId);
					ordersArray.Add (orderDict);
					SamsungIapLog(string.Format("reconfirm order: {0}", jsonString));
				}

				if (arruyList.Count > 0 && param != null)
				{
					string orders = Utils.Object2Json(ordersArray);
					param.Add("orders", orders);
					RequestOrderConfirm(param);
				}
				
			}
		} 
		else if (jsonObj != null && jsonObj.ContainsKey("err_msg")) 
		{
			SamsungIapLog (string.Format("samsung GetInboxList return failed, error msg:{0}", jsonObj["err_msg"]));
		}
	}

	/// <summary>
	/// Converts store items into the game's product format and caches them for analytics. Prices
	/// are N2-formatted in the current culture, and micros are truncated: price 1.5 with unit "$"
	/// gives "$1.50", "1.50" and 1500000. Always ends by querying the inbox, even after a failure.
	/// </summary>
	public void OnGetItemListCallback(string result)
	{
		SamsungIapLog (string.Format ("OnGetItemListCallback({0})", result));
		Hashtable jsonObj = Utils.Json2Object (result, true) as Hashtable;
		if (jsonObj != null && jsonObj.ContainsKey("status") && jsonObj["status"].ToString() == "ok")
		{
			//get itemList
			if ( jsonObj.ContainsKey("arrayList"))
			{
				string arrayListJsonString = jsonObj["arrayList"] as string;
				ArrayList arruyList = JsonReader.Deserialize<ArrayList>(arrayListJsonString);
			
				List<Dictionary<string, object>> productList = new List<Dictionary<string, object>>();

				foreach (object o in arruyList)
				{
					string jsonString = o as string;
					SamsungIap.Model.ItemVo itemVo = JsonReader.Deserialize<SamsungIap.Model.ItemVo>(jsonString);
					double price = itemVo.mItemPrice;
					long priceMicros = (long)(price * 1000000);
					Dictionary<string, object> product = 
						new Dictionary<string, object>
						{
								{ "productId", itemVo.mItemId },
								{ "title", itemVo.mItemName },
								{ "description", itemVo.mItemDesc },
							
								{ "price_currency_code", itemVo.mCurrencyCode },
								{ "price", String.Format("{0}{1:N2}", itemVo.mCurrencyUnit ,price ) },
								{ "price_amount", String.Format("{0:N2}", price)},
								{ "price_amount_micros", priceMicros },
						};
					
					productList.Add(product);

					SamsungIapLog(string.Format("save ItemVO {0}", itemVo.mItemId));
					if (!_allItemVo.ContainsKey(itemVo.mItemId))
					{
						_allItemVo.Add(itemVo.mItemId, itemVo);
					}
				}
				
				string productListJsonString = HSMiniJSON.Json.Serialize (productList);
				TargetGameObject.BroadcastMessage (FUNC_PAYMENT_INITIALIZE_SUCCESS, productListJsonString);
				SamsungIapLog ("SamsungIap product list: " + productListJsonString);
			}
		}
		else 
		{
			TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
	
			if (jsonObj != null && jsonObj.ContainsKey("err_msg"))
			{
				SamsungIapLog(string.Format("samsung GetItemList return failed, error msg:{0}", jsonObj["err_msg"]));
			}
		}
		CallGetInboxList ();
	}
	
    /// <summary>
    /// Uses the configured payment app id when it is set; otherwise a fixed id chosen by whether
    /// the SDK runs in its sandbox environment.
    /// </summary>
    string AppId
    {
        get
        {
			string paymentAppId = PaymentManager.Instance.PaymentAppId;
			if (!string.IsNullOrEmpty(paymentAppId))
			{
				return paymentAppId;
			}
			else if (IxnelixSdk.Instance.Environment == "sandbox")
            {
                return "158";
            }
			
			return "140";
        }
    }

    /// <summary>
    /// Uses the configured payment URL plus the callback path when it is set, else a fixed sandbox
    /// or production endpoint.
    /// </summary>
    string PaymentConfirmUrl
    {
        get
        {
			if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl)) 
			{
				return PaymentManager.Instance.PaymentUrl + "/callback/samsungiap/";
			}
			else if (IxnelixSdk.Instance.Environment == "sandbox")
			{
				return "https://payment-sandbox.example/callback/samsungiap/";
			}
			return "https://payment.example/callback/samsungiap/";
        }
    }
    
	public static void SamsungIapLog (string logDetail)
	{
		Debug.Log ("SamsangIapLog:" + logDetail);
	}
}
