/*
 * Android payment wrapper that prices products, places orders with a payment server and reports
 * purchase results to a Unity object found by name. StartHelper builds the product list from two
 * local config files, falls back to the PaymentManager default prices, and broadcasts the list as
 * JSON. The three-argument Buy posts an order and remembers the product and pass-through argument.
 * On an ok reply the order goes to HeroWrapper.Pay, whose success or failure callbacks come back
 * through OnPaymentSuccess or OnPaymentFailed. TargetGameObject finds the receiver by the name
 * given to SetGameObject, so that name has to be set before the first broadcast.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using HSMiniJSON;
using System.Collections.Generic;
using Ixnelix.Abstract;

public class HeroIapAndroid : BasePaymentWrapper
{
    /// <summary>
    /// These are the names of the methods on the target object that BroadcastMessage calls with
    /// initialization and purchase results.
    /// </summary>
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";

    /// <summary>
    /// The same fixed error payload goes out with every purchase failure, and its message fields
    /// are left empty.
    /// </summary>
    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";
    /// <summary>
    /// Every order is sent with this country code, and CurrecyCode derives the order's currency
    /// from it.
    /// </summary>
    private const string COUNTRY_CODE = "CN";

    private static HeroIapAndroid _instance;

    private string _targetGameObjectName;
    private GameObject _targetGameObject;

    private string _productId = string.Empty; //记录最近一次购买发往服务器支付并等待回调的商品id
    private string _throughCargo = string.Empty; //记录最近一次购买发往服务器支付并等待回调的透传参数

    private static readonly object _locker = new object();
    
    /// <summary>
    /// Each entry holds productId, title, description, price_currency_code, price, price_amount and
    /// price_amount_micros. StartHelper rebuilds the list and GetProductPrice reads it.
    /// </summary>
    private List<Dictionary<string, object>> _allProductData = new List<Dictionary<string, object>>();//store all product data

    public static HeroIapAndroid Instance
    {
        get
        {
            // The instance is created lazily on first access.
            if (_instance == null)
            {
                lock (_locker)
                {
                    _instance = new HeroIapAndroid();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Subscriptions are not tracked here, so the renewal and subscription checks report false and
    /// restoring does nothing.
    /// </summary>
    public override bool GetSubsRenewing(string productId){
        return false;
    }

    public override void RestoreIAPCompletedTransactions(){}

    public override bool CanCheckSubs(){
        return false;
    }

    public GameObject TargetGameObject
    {
        get
        {
            // Unity's overloaded bool treats a destroyed object as false, so the receiver is
            // looked up by name again before the first use or after it is destroyed.
            if (!_targetGameObject)
            {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }
            return _targetGameObject;
        }
    }

    public override void SetGameObject(string gameObjectName)
    {
        _targetGameObjectName = gameObjectName;
    }

    public override bool CanMakePurchases()
    {
        return true;
    }

    public override void StartHelper()
    {
        HeroWrapper.Log("StartHelper");
        // The config files take precedence. The code defaults are used only when the config path
        // returns false, which happens when a file is missing or no product got a price.
        if(!BuildProductListFromConfigFiles())
        {
            BuildProductListFromCode();
        }
    }

	/// <summary>
	/// Builds the product prices from default purchase dictionary. Broadcast OnPaymentInitializeSuccess message to unity game object.
	/// </summary>
	private void BuildProductListFromCode()
	{
		HeroWrapper.Log("BuildProductListFromCode");
		// Clearing first keeps a rebuild from adding duplicate entries.
		_allProductData.Clear ();
		Dictionary<string, double> dictPurchases = PaymentManager.Instance.GetDefaultPrices ();
		foreach (KeyValuePair<string, double> item in dictPurchases) {
			// With a default price of 6, price is "¥ 6", price_amount is "6" and
			// price_amount_micros is 6000000. The ¥ sign itself is stored in price_currency_code.
			Dictionary<string, object> productItem = new Dictionary<string, object>
			{
				{ "productId", item.Key },
				{ "title", string.Empty},
				{ "description", string.Empty},
				{"price_currency_code", "¥"},
				{"price", string.Format("¥ {0}", item.Value)},
				{"price_amount", item.Value.ToString()},
				{ "price_amount_micros", (long)(1000000 * item.Value) }
			};
			_allProductData.Add(productItem);
		}
		string jsonData = Json.Serialize(_allProductData);
		// BroadcastMessage reaches every component on the target and on its children.
		TargetGameObject.BroadcastMessage (FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonData);
		HeroWrapper.Log ("hero product list(by code): " + jsonData);
	}

    /// <summary>
    /// Builds the product prices from config files(iap_platform.json, iap_price_default.json). Broadcast OnPaymentInitializeSuccess message to unity game object.
    /// </summary>
    /// <returns><c>true</c>, if product prices was built, <c>false</c> otherwise.</returns>
    private bool BuildProductListFromConfigFiles()
    {
		HeroWrapper.Log("BuildProductListFromConfigFiles");
        // Both files must exist locally. Otherwise nothing is cleared or broadcast, and the caller
        // falls back to the code prices.
        if (System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json")) && System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
        {
			_allProductData.Clear ();
			List<IAPPlatformInfoNew> list = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
			HeroWrapper.Log("all hero platform info size: " + list.Count);
			foreach (var item in list)
			{
				// The product id depends on the current project, so one platform entry can yield
				// different ids.
				string project = PaymentManager.Instance.Project;
				string productId = item.GetProductID(project);
				ConfigIAPFakePriceInfo priceInfo = ConfigManager.inst.DB_IAPPrice.Get(productId);
				// A product with no default price entry is logged and left out of the list.
				if (priceInfo == null) {
					HeroWrapper.Log(string.Format("cannot find product default price : {0}", productId));
					continue;
				}
				double priceForCnyDouble = priceInfo.cny;
				// With cny 6.5, the micros value is 6500000, but price and price_amount use the
				// truncated integer, giving "¥ 6" and "6".
				long priceForCnyMicro = (long)(priceForCnyDouble * 1E6);
				Dictionary<string, object> productItem = new Dictionary<string, object>
				{
					{ "productId", productId },
					{ "title", string.Empty},
					{ "description", string.Empty},
					{"price_currency_code", "¥"},
					{"price", string.Format("¥ {0}", (int)priceForCnyDouble)},
					{"price_amount", string.Format("{0}", (int)priceForCnyDouble)},
					{ "price_amount_micros", priceForCnyMicro }
				};
				HeroWrapper.Log(string.Format("Add product data, curreny_code {0}, price {1}", productItem["price_currency_code"].ToString (), productItem["price"].ToString ()));
				_allProductData.Add(productItem);
			}
			string jsonData = Json.Serialize(_allProductData);
			// The list is broadcast even when it is empty. In that case the method returns false
			// and StartHelper broadcasts a second time from the code prices.
			TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonData);
			HeroWrapper.Log("hero product list(by config): " + jsonData);
            return _allProductData.Count > 0;
        }
        return false;
    }
   
    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

	private string CurrecyCode{
		get{
			return GlobalizationCodeConverter.CountryCodeToCurrencyCode (COUNTRY_CODE);
		}
	}

    /// <summary>
    /// Gets the product price.
    /// </summary>
    /// <returns>The product price.</returns>
	private int GetProductPrice(string productId){
		// This is a linear search by productId, and the first match wins if ids repeat.
		for (int i = 0, max = _allProductData.Count; i < max; i++) {
			Dictionary<string, object> item = _allProductData [i];
			if (item ["productId"].ToString () == productId) {
                int amount = 0;
				// The matched price_amount string is passed by ref into amount, which starts at 0.
				// Config entries store whole numbers here, while code-built entries store the
				// double's text, such as "6.5".
				DB.DatabaseTools.UpdateData (item ["price_amount"].ToString(), ref amount);
                return amount;
			}
		}
		HeroWrapper.Log(string.Format("The product id cannot find price, {0}", productId));
		// An unknown product yields 0, and RequestOrder then sends 0 as the order amount.
		return 0;
	}

	private string GetProductName(string productId){
		return string.Format ("{0}元的商品", GetProductPrice (productId));
	}

	public override void Buy(string productId, string serverId, string throughCargo)
	{
		HeroWrapper.Log (string.Format("Buy {0} {1} {2}",productId, serverId, throughCargo));
		// The server id is used only as a field of the order request.
		RequestOrder (productId, serverId, throughCargo);
	}

    private void RequestOrder(string productId, string serverId, string throughCargo)
    {
		// The HTTP component gets a host object that persists, so the request can outlive scene
		// loads.
		GameObject gb = new GameObject ();
		GameObject.DontDestroyOnLoad (gb);
		HttpPostProcessor pp = gb.AddComponent<HttpPostProcessor> ();
		Hashtable ht = new Hashtable ();
		ht.Add ("product_id", productId);
		ht.Add ("through_cargo", throughCargo);
		ht.Add ("appservid", serverId);
		ht.Add ("appid", AppId);
		ht.Add ("gateway", "hero");
		// The uid, the amount (taken from the product list, 0 if the product is unlisted), the
		// country and the currency go into the same table.
		ht ["uid"] = PlayerData.inst.uid;
		ht ["amount"] = GetProductPrice(productId);
		ht ["country_code"] = COUNTRY_CODE;
		ht ["currency_code"] = CurrecyCode;
		// These are stored before posting because the order callback and the final payment
		// callbacks read them. A second purchase started before those callbacks arrive replaces
		// them.
		_productId = productId;
		_throughCargo = throughCargo;
		// The same table serves as the request body and comes back as userData to OnOrderCallback.
		pp.DoPost (OrderUrl, ht, ht, OnOrderCallback);
    }

	void OnOrderCallback(bool result, Hashtable data, Hashtable userData){
		HeroWrapper.Log(string.Format("OnOrderCallback {0} {1} {2}", result, data != null ? Utils.Object2Json(data) : "null", userData != null ? Utils.Object2Json(userData) : "null"));
		// All three conditions must hold. A failed post or a missing table is only logged.
		if ( result && data != null && userData != null ) {
			HeroWrapper.Log ("OnOrderCallback success");
			string status = string.Empty;
            if (data.ContainsKey ("status")) {
				status = data ["status"] as string;
			}
			// The status match ignores case, so "OK" also passes. A missing status stays empty and
			// falls to the error branch.
			if (status.ToLower () == "ok") {
				string orderId =  string.Empty;
				if (data.ContainsKey ("data")) {
					Hashtable orderData = data ["data"] as Hashtable;
					if (orderData != null) {
						if (orderData.ContainsKey ("order_id")) {
							// order_id is read from the nested data table. When it is absent, the
							// payment still starts with an empty order id.
							orderId = orderData ["order_id"].ToString ();
						}
					}
				}
				HeroWrapper.Log ("OnOrderCallback status ok, order_id: " + orderId);
				HeroWrapper.HeroOrderInfo orderInfo = new HeroWrapper.HeroOrderInfo();
				orderInfo.orderId = orderId;
				// The product id comes from the remembered field, not from userData.
				orderInfo.productId = _productId;
				orderInfo.extraParam = string.Empty;
               
                // The role info is built at this moment from the current player and alliance data.
                HeroWrapper.Instance.Pay(orderInfo, new HeroWrapper.HeroRoleInfo());
			}
			else {
				string reason = string.Empty;
				if (data.ContainsKey("reason")) {
					// A refusal from the server is only logged, and no failure message is
					// broadcast to the target.
					reason = data["reason"] as string;
				}
				HeroWrapper.Log ("OnOrderCallback status error, reason: " + reason);
			}
		}
		else {
			HeroWrapper.Log ("OnOrderCallback fail");
		}
	}

	public void OnPaymentSuccess(){
		HeroWrapper.Log ("pay success");
        Dictionary<string, object> successVerification = new Dictionary<string, object>();
        // This reports the last ordered product and its pass-through argument as JSON, for example
        // {"product_id":"p1","through_cargo":"c"}.
        successVerification.Add("product_id", _productId);
        successVerification.Add("through_cargo", _throughCargo);

		string jsonData = Json.Serialize(successVerification);
		TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, jsonData);
    }

	public void OnPaymentFailed(){
		HeroWrapper.Log ("pay failed");
        UI.UIManager.inst.HideManualBlocker();
		TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
	}

	private string AppId{
		get {
			// An app id configured in PaymentManager wins. Otherwise a fixed id is chosen by
			// whether the SDK environment is "sandbox".
			if (!string.IsNullOrEmpty (PaymentManager.Instance.PaymentAppId)) {
				return PaymentManager.Instance.PaymentAppId;
			}

			if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox") {
				return "178";
			} else {
				return "10";
			}
		}
	}

    private string OrderUrl{
		get {
            // The order path is appended to the configured base address. Without one, a fixed
            // address is used.
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
            {
                return PaymentManager.Instance.PaymentUrl + "/payment/order/";
            }
            else
            {
                if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox")
                {
                    return "https://payment-stage.example/payment/order/";
                }
                else
                {
                    return "https://payment-stage.example/payment/order/";
                }
            }
		}
	}

    /// <summary>
    /// The whitelist is ignored on this platform.
    /// </summary>
    public override void SetCurrencyWhitelist(string whitelist)
    {
    }
}
