/*
 * Adapts the store helper to the game's payment wrapper interface and owns the helper's
 * GameObject. On first access the singleton Instance creates a persistent GameObject named
 * OneStoreIapHelper that carries the helper component. StartHelper broadcasts a provisional
 * product list, built from local config files or else from a built-in price table, then resends
 * pending confirmations and asks the store for real product info. Buy packs the purchase
 * parameters and starts the helper's transaction flow; results reach the game through
 * BroadcastMessage to the object named in SetGameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OneStorePayAndroid : Ixnelix.Abstract.BasePaymentWrapper {
	private OneStoreIapHelper iapHelper;
	private static OneStorePayAndroid _instance;
	private string _targetGameObjectName;
	private GameObject _targetGameObject;

    /// <summary>
    /// The helper sets this when a product query fails, holding the store's message.
    /// </summary>
    public string NoProductListErrorMessage = string.Empty;

	public OneStorePayAndroid() {
		InitOneStoreObjects();
	}

	private static readonly object locker = new object();

	/// <summary>
	/// A new instance, and with it a new helper GameObject, is created whenever _instance is null.
	/// </summary>
	public static OneStorePayAndroid Instance{
		get{
			if (_instance == null) {
				lock (locker) {
					_instance = new OneStorePayAndroid ();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Subscriptions and restore are not supported: these methods return false or do nothing.
	/// </summary>
	override public bool GetSubsRenewing (string productId) {
		return false;
	}

	override public void RestoreIAPCompletedTransactions () {
		// do nothing
	}

	override public bool CanCheckSubs () {
		return false;
	}
    
	private void InitOneStoreObjects() {
		GameObject go = new GameObject("OneStoreIapHelper");
		UnityEngine.Object.DontDestroyOnLoad(go);
		this.iapHelper = go.AddComponent<OneStoreIapHelper>();
	}

	/// <summary>
	/// The object is looked up by name on first use, and again once the cached one is destroyed,
	/// because a destroyed Unity object tests false. SetGameObject must set the name first.
	/// </summary>
	public GameObject TargetGameObject {
		get {
			if (!_targetGameObject) {
				_targetGameObject = GameObject.Find (_targetGameObjectName);
			}
			return _targetGameObject;
		}
	}

	public override void SetGameObject(string gameObjectName) {
		_targetGameObjectName = gameObjectName;
	}

	public override bool CanMakePurchases () {
		return true;
	}

	public override void StartHelper () {
		OneStoreLog (string.Format("StartHelper"));
		// The built-in table is used only when the config builder returns false, which happens
		// when a file is missing or no product had a price. An empty config list is still
		// broadcast before the fallback broadcasts its own list.
		if (!BuildProductListFromConfigFiles())
		{
			BuildProductListFromCode ();
		}

		// Confirmation is requested before the product query, so tids left from an earlier session
		// are resolved at startup.
		iapHelper.RequestOrderConfirm ();
		iapHelper.RequestProductInfo ();
	}

	private void BuildProductListFromCode()
	{
		OneStoreLog ("BuildProductListFromCode");
		List<Dictionary<string, object>> dictList = new List<Dictionary<string, object>>();
		// Example: 1200 becomes price ₩1,200, price_amount 1,200 and micros 1200000000; title and
		// description stay empty.
		Dictionary <string, double> productPriceDict = new Dictionary<string, double>
		{
			{"0910070403", 1200},
			{"0910070404", 5500},
			{"0910070405", 12000},
			{"0910070406", 24000},
			{"0910070407", 59000},
			{"0910070408", 120000},
			{"0910070409", 5500},
			{"0910070410", 12000},
			{"0910070411", 24000},
			{"0910080686", 5500},
			{"0910080687", 12000},
			{"0910080688", 24000},
			{"0910102083", 1200},
		};
		foreach (var item in productPriceDict)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>() {
				{ "productId", item.Key },
				{ "title", "" },
				{ "description", "" },
				{ "price_currency_code", "₩" },
				{ "price", string.Format("₩{0:N0}", item.Value) },
				{ "price_amount", string.Format("{0:N0}", item.Value) },
				{ "price_amount_micros", (long)(item.Value * 1000000L) }
			};
			dictList.Add(dict);
		}
		string jsonString = HSMiniJSON.Json.Serialize(dictList);
		TargetGameObject.BroadcastMessage(OneStoreIapHelper.FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonString);
		OneStoreLog("onestore product list: " + jsonString);
	}

	private bool BuildProductListFromConfigFiles()
	{
		OneStoreLog ("BuildProductListFromConfigFiles");
		var iapPlatformPath = NetApi.inst.BuildLocalPath("iap_platform.json");
		var iapPricePath = NetApi.inst.BuildLocalPath("iap_price_default.json");
	    // Both files must exist, but the data is read through the ConfigManager tables, not from
	    // these paths.
	    if (File.Exists(iapPlatformPath) && File.Exists(iapPricePath))
	    {
		    List<Dictionary<string, object>> dictList = new List<Dictionary<string, object>>();

		    // config merge
		    if (PaymentManager.Instance.IsOpenConfigMerge)
		    {
			    // With config merge on, products come from the new platform table and ids come
			    // from GetProductID for the current project. Otherwise they come from the old
			    // table filtered by onestore, using product_id.
			    List<IAPPlatformInfoNew> allIapPlatformInfo = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
			    OneStorePayAndroid.OneStoreLog ("allIapPlatformInfo size: " + allIapPlatformInfo.Count);

			    foreach (var iapPlatformInfo in allIapPlatformInfo)
			    {
				    // Prices are looked up in DB_IAPPrice by pay_id and taken from the krw column;
				    // entries without a price are skipped.
				    var iapFakePriceInfo = ConfigManager.inst.DB_IAPPrice.Get(iapPlatformInfo.pay_id);
				    if (iapFakePriceInfo == null)
				    {
					    OneStorePayAndroid.OneStoreLog(string.Format("cannot find product default price : {0}", iapPlatformInfo.pay_id));
					    continue;
				    }
				    else
				    {
					    double doublePrice = iapFakePriceInfo.krw;
					    // A krw value of 12000 gives 12000000000 micros.
					    long longPrice = (long)(doublePrice * 1000000L);

					    string project = PaymentManager.Instance.Project;
					    Dictionary<string, object> dict = new Dictionary<string, object>() {
						    { "productId", iapPlatformInfo.GetProductID(project) },
						    { "title", "" },
						    { "description", "" },
						    { "price_currency_code", "₩" },
						    { "price", string.Format("₩{0:N0}", (int)doublePrice) },
						    { "price_amount", string.Format("{0:N0}", (int)doublePrice) },
						    { "price_amount_micros", longPrice }
					    };

					    OneStorePayAndroid.OneStoreLog(string.Format("Add product data, curreny_code {0}, price {1}",
						    dict["price_currency_code"].ToString(), dict["price"].ToString()));

					    dictList.Add(dict);
				    }
			    }

			    string jsonString = HSMiniJSON.Json.Serialize(dictList);
			    TargetGameObject.BroadcastMessage(OneStoreIapHelper.FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonString);
			    OneStorePayAndroid.OneStoreLog("onestore product list: " + jsonString);
			    // Returns true only when at least one product was added.
			    return dictList.Count > 0;
		    }

		    List<IAPPlatformInfo> allIapPlatformInfoOld = ConfigManager.inst.DB_IAPPlatform.GetAll("onestore");
		    OneStorePayAndroid.OneStoreLog("allIapPlatformInfo size: " + allIapPlatformInfoOld.Count);

		    foreach (var iapPlatformInfo in allIapPlatformInfoOld)
		    {
			    var iapFakePriceInfo = ConfigManager.inst.DB_IAPPrice.Get(iapPlatformInfo.pay_id);
			    if (iapFakePriceInfo == null)
			    {
				    OneStorePayAndroid.OneStoreLog(string.Format("cannot find product default price : {0}", iapPlatformInfo.pay_id));
				    continue;
			    }
			    else
			    {
				    double doublePrice = iapFakePriceInfo.krw;
				    long longPrice = (long)(doublePrice * 1000000L);
				    Dictionary<string, object> dict = new Dictionary<string, object>() {
					    { "productId", iapPlatformInfo.product_id },
					    { "title", "" },
					    { "description", "" },
					    { "price_currency_code", "₩" },
					    { "price", string.Format("₩{0:N0}", (int)doublePrice) },
					    { "price_amount", string.Format("{0:N0}", (int)doublePrice) },
					    { "price_amount_micros", longPrice }
				    };

				    OneStorePayAndroid.OneStoreLog(string.Format("Add product data, curreny_code {0}, price {1}",
					    dict["price_currency_code"].ToString(), dict["price"].ToString()));

				    dictList.Add(dict);
			    }
		    }
		    string jsonString1 = HSMiniJSON.Json.Serialize(dictList);
		    TargetGameObject.BroadcastMessage(OneStoreIapHelper.FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonString1);
		    OneStorePayAndroid.OneStoreLog("onestore product list: " + jsonString1);
		    return dictList.Count > 0;
	    }

	    return false;
    }

	public override void Buy(string productId, string throughCargo)
	{
		D.error ("have not implement");
	}

	public override void Buy(string productId, string serverId, string throughCargo)
	{
		// Builds the table that RequestInitTid posts and that OnInitTidCallback later reads
		// product_id and through_cargo from.
		OneStoreLog(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
		Hashtable initParams = new Hashtable ();
		initParams ["through_cargo"] = throughCargo;
		initParams ["appid"] = AppId;
		initParams ["appservid"] = serverId;
		initParams ["product_id"] = productId;
		initParams ["uid"] = AccountManager.Instance.IxnelixID;
		initParams ["vcurrency_key"] = "point";
		iapHelper.RequestInitTid (productId, initParams);
	}

	public override void SetCurrencyWhitelist (string whitelist) {
	}

	/// <summary>
	/// PaymentAppId wins when it is set; otherwise sandbox and all other environments get separate
	/// literal ids.
	/// </summary>
	private string AppId {
		get{ 
			if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId)) {
				return PaymentManager.Instance.PaymentAppId;
			}
			if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox") {
				return "YOUR_SANDBOX_PAYMENT_APP_ID";
			} else {
				return "YOUR_PAYMENT_APP_ID";
			}
		}
	}

	/// <summary>
	/// Every line is prefixed "OneStoreLog:" so this code's logs can be filtered.
	/// </summary>
	public static void OneStoreLog(string logDetail)
	{
		Debug.Log ("OneStoreLog:" + logDetail);
	}
}
