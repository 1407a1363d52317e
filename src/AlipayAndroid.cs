/*
 * Implements Alipay purchases on Android for the payment framework. StartHelper builds a CNY
 * product list and broadcasts it as JSON to the target GameObject. The list comes from config
 * tables when both iap_platform.json and iap_price_default.json exist locally and yield at least
 * one product, and from PaymentManager default prices otherwise. Buy reads the app server id from
 * the pipe-separated through-cargo, posts the order to a signing server, and passes the signed
 * data to a Java AlipayFacade on the UI thread. Java reports back through AlipayAndroidMonoHelper
 * to OnCallAlipayBuyCallback, which broadcasts success or error two seconds later. SetGameObject
 * must come before StartHelper, and StartHelper before Buy, because StartHelper creates the helper
 * and fills the product list.
 */
using UnityEngine;
using Firebase.Analytics;
using Ixnelix;
using Ixnelix.Abstract;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using System;


public class AlipayAndroid : BasePaymentWrapper
{
    /// <summary>
    /// Method names passed to BroadcastMessage on the target GameObject, so receivers must define
    /// methods with exactly these names.
    /// </summary>
    const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";

    //function names
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
    /// <summary>
    /// Fixed payload sent with every purchase-error broadcast from OnCallAlipayBuyCallback.
    /// </summary>
    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    static AlipayAndroid _instance;
    private static readonly object locker = new object();
    /// <summary>
    /// Set by SetGameObject and resolved lazily by TargetGameObject.
    /// </summary>
    string _targetGameObjectName;
	GameObject _targetGameObject;

	/// <summary>
	/// Created once by StartHelper. Its GameObject name is given to Java so pay results reach
	/// AlipayAndroidMonoHelper, and it also runs the DelayCall coroutine.
	/// </summary>
	AlipayAndroidMonoHelper _monoHelper;

    /// <summary>
    /// Each entry holds productId, title, description, price_currency_code, price, price_amount and
    /// price_amount_micros. The two builders replace the list, and GetProductData reads it.
    /// </summary>
    List<Dictionary<string, object>> _allProductData = new List<Dictionary<string, object>>();

    void Log(string log)
    {
        Debug.Log(log);
    }

    public override bool GetSubsRenewing(string productId)
    {
        return false;
    }

    public override bool CanCheckSubs()
    {
        return false;
    }


	/// <summary>
	/// Linear search by productId string that returns the first match, or null when the list is
	/// empty or lacks the id.
	/// </summary>
	Dictionary<string, object> GetProductData(string productId)
	{
		foreach(Dictionary<string, object> data in _allProductData)
		{
			if(data.ContainsKey("productId") && data["productId"].ToString() == productId)
			{
				return data;
			}
		}
		return null;
	}

    public override void RestoreIAPCompletedTransactions()
    {
       
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static AlipayAndroid Instance
    {
        get
        {
            // The shared instance is created on first access and reused after that.
            if (_instance == null)
            {
                lock (AlipayAndroid.locker)
                {
                    _instance = new AlipayAndroid();
                }
            }
            return _instance;
        }
    }


    string ReceiptRequestServerUrl
    {
        get
        {
			// A configured PaymentUrl takes precedence; for example, PaymentUrl "X" gives
			// "X/payment/alipay_sign_data/". Without one, the SDK environment chooses between the
			// sandbox and production endpoints.
			if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
			{
                return string.Format("{0}/{1}/", PaymentManager.Instance.PaymentUrl, "payment/alipay_sign_data");
			}
            else if (IxnelixSdk.Instance.Environment == "sandbox")
			{
                return "http://payment-sandbox.example/payment/alipay_sign_data/";
            }
            else
            {
                return "https://payment.example/payment/alipay_sign_data/";
            }
        }
    }

    string AppId
    {
        get
        {
			// Same precedence as ReceiptRequestServerUrl: the configured PaymentAppId first, then
			// a fixed id for each environment.
			if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId))
			{
				return PaymentManager.Instance.PaymentAppId;
			}
            else if (IxnelixSdk.Instance.Environment == "sandbox")
            {
                return "156";
            }
            else
            {
                return "10";
            }
        }
    }

    GameObject TargetGameObject
    {
        get
        {
            // Unity's bool test also treats a destroyed object as missing, so the name is looked
            // up again after the old target is destroyed.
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

    public override void SetCurrencyWhitelist(string whitelist)
    {

    }

    public override bool CanMakePurchases()
    {
        return true;
    }

    public override void StartHelper()
    {
        Log(string.Format("StartHelper"));

		// The guard keeps a single helper. DontDestroyOnLoad lets it survive scene loads, so Java
		// callbacks can still find it by name.
		if(_monoHelper == null)
		{
			GameObject gameObject = new GameObject("Instance_AlipayAndroidMonoHelper");
			GameObject.DontDestroyOnLoad(gameObject);

			_monoHelper = gameObject.AddComponent<AlipayAndroidMonoHelper>();
		}

		// The config tables win when they produce at least one product; otherwise the
		// PaymentManager defaults fill the list.
		if (!BuildProductListFromConfigFiles())
		{
			BuildProductListFromCode();
		}

        // The result is broadcast as an initialize success even when the list is empty.
        string jsonString = HSMiniJSON.Json.Serialize(_allProductData);
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonString);
        Log("alipay product list: " + jsonString);
    }


	bool BuildProductListFromConfigFiles()
	{
		Log(string.Format("BuildProductListFromConfigFiles"));
		// Both local files must exist, but the entries themselves come from ConfigManager tables
		// rather than from reading these files here.
		if (System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json"))
			&& System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
		{
			_allProductData = new List<Dictionary<string, object>>();
            // IsOpenConfigMerge selects the merged platform table, where product ids depend on
            // PaymentManager.Project; otherwise the table filtered by "alipay" is used.
            if (PaymentManager.Instance.IsOpenConfigMerge)
            {
                List<IAPPlatformInfoNew> plateformlist = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
                for (int i = 0; i < plateformlist.Count; i++)
                {
                    IAPPlatformInfoNew plateformnew = plateformlist[i];
                    string project = PaymentManager.Instance.Project;
                    string productId = plateformnew.GetProductID(project);
                    ConfigIAPFakePriceInfo fakePriceInfo = ConfigManager.inst.DB_IAPPrice.Get(productId);
                    // A product without a default price entry is logged and skipped, so it never
                    // reaches the list.
                    if (fakePriceInfo == null)
                    {
                        D.error(string.Format("cannot find product default price : {0}", productId));
                        continue;
                    }
                    double price = fakePriceInfo.cny;

                    // Micros are the CNY price times one million, and the cast drops any fraction;
                    // a price of 6.0 gives 6000000.
                    long price_micros = (long)(price * 1000000);

                    // "price" is display text, such as "CNY 6" for 6.0. "price_amount" is the
                    // plain number string that RequestReceiptDetail sends as the amount.
                    Dictionary<string, object> data = new Dictionary<string, object>()
                {
                    {"productId", productId},
                    {"title", string.Empty},
                    {"description", string.Empty},
                    {"price_currency_code", "CNY"},
                    {"price",string.Format("CNY {0}", price)},
                    {"price_amount", price.ToString()},
                    {"price_amount_micros", price_micros},
                };
                    _allProductData.Add(data);
                }
            }
            else
            {
                List<IAPPlatformInfo> plateformlist = ConfigManager.inst.DB_IAPPlatform.GetAll("alipay");
                for (int i = 0; i < plateformlist.Count; i++)
                {
                    IAPPlatformInfo plateform = plateformlist[i];

                    string productId = plateform.product_id;
                    ConfigIAPFakePriceInfo fakePriceInfo = ConfigManager.inst.DB_IAPPrice.Get(plateform.product_id);
                    if (fakePriceInfo == null)
                    {
                        D.error(string.Format("cannot find product default price : {0}", plateform.product_id));
                        continue;
                    }
                    double price = fakePriceInfo.cny;

                    long price_micros = (long)(price * 1000000);

                    Dictionary<string, object> data = new Dictionary<string, object>()
                    {
                        {"productId", productId},
                        {"title", string.Empty},
                        {"description", string.Empty},
                        {"price_currency_code", "CNY"},
                        {"price",string.Format("CNY {0}", price)},
                        {"price_amount", price.ToString()},
                        {"price_amount_micros", price_micros},
                    };
                    _allProductData.Add(data);
                }
            }
			// An empty result, for example when every product lacks a price, makes StartHelper
			// fall back to the code defaults.
			return _allProductData.Count > 0;
		}
		return false;
	}

    void BuildProductListFromCode()
	{
		Log(string.Format("BuildProductListFromCode"));
		// Replaces any previous list, using the same keys as the config path.
		_allProductData = new List<Dictionary<string, object>>();

		Dictionary<string, double> iapDict = PaymentManager.Instance.GetDefaultPrices();

		foreach (KeyValuePair<string, double> iap in iapDict)
		{

			// Micros are computed as in the config path, so a default of 30.0 gives 30000000.
			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{"productId", iap.Key},
				{"title", string.Empty},
				{"description", string.Empty},
				{"price_currency_code", "CNY"},
                {"price",string.Format("CNY {0}", iap.Value)},
                {"price_amount", iap.Value.ToString()},
				{"price_amount_micros", (long)(1000000 * iap.Value)},
			};
			_allProductData.Add(data);
		}
	}

    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

    /// <summary>
    /// The serverId argument is only logged; the server id that is sent comes from the
    /// through-cargo.
    /// </summary>
    public override void Buy(string productId, string serverId, string throughCargo)
    {
        Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
        //context trackLevel | trackEnergy | gold | serverid

        string[] throughCargoInfo = throughCargo.Split('|');
        // The fourth pipe-separated field is the app server id, so "a|b|c|12" yields "12". With
        // fewer than four fields, Buy only logs an error.
        if (throughCargoInfo.Length >= 4)
        {
            string uid = AccountManager.Instance.IxnelixID;
            string appServerId = throughCargoInfo[3];
            RequestReceiptDetail(uid, appServerId, productId, throughCargo);
        }
        else
        {
            D.error(string.Format("invalid throughcargo: {0}", throughCargo));
        }
    }

    void RequestReceiptDetail(string uid, string appServerId, string productId, string throughCargo)
    {
        // The blocker is shown only when the engine is ready; OnRequestReceiptDetailCallback hides
        // it under the same condition.
        if (GameEngine.IsReady())
        {
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }
        Log(string.Format("RequestReceiptDetail({0},{1},{2},{3})", uid, appServerId, productId, throughCargo));

        GameObject gameObject = new GameObject();
        GameObject.DontDestroyOnLoad(gameObject);
        HttpPostProcessor httpPostProcessor = gameObject.AddComponent<HttpPostProcessor>();

        // The product must be present in _allProductData, because its price_amount string is sent
        // as the amount.
        Dictionary<string, object> productData = GetProductData(productId);
		Hashtable header;
        Hashtable data = new Hashtable()
        {
            { "uid", uid},
            { "appid", AppId},
            { "product_id", productId},
            { "through_cargo", throughCargo},
            { "amount", productData["price_amount"].ToString()},
            { "currency_code", "CNY"},
            { "country_code", "CN"},
            { "appservid", appServerId},
        };
        header = data;

        httpPostProcessor.DoPost(ReceiptRequestServerUrl,
                                header,
                                data,
                                OnRequestReceiptDetailCallback);

    }

    /// <summary>
    /// The purchase continues only when the request succeeds and the status field is "ok". The data
    /// field then holds the signed order, and userData goes to Java as JSON. Any other response
    /// ends here with the blocker hidden and no error broadcast.
    /// </summary>
    void OnRequestReceiptDetailCallback(bool result, Hashtable data, Hashtable userData)
    {
		if(GameEngine.IsReady())
		{
			UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
		}
        Log(string.Format("OnRequestReceiptDetailCallback({0},{1},{2})", result, Utils.Object2Json(data), Utils.Object2Json(userData)));
        if (result && data != null && data.ContainsKey("status") && data["status"].ToString()=="ok")
        {
            string detailSigned = data["data"].ToString();
            CallAlipayBuy(detailSigned, Utils.Object2Json(userData));
        }
    }

    /// <summary>
    /// Logs the Alipay result and reports success directly, without a server round trip. userData
    /// must contain product_id and through_cargo.
    /// </summary>
    void RequestProcessReceipt(string aliPayResult, Hashtable userData)
    {
        Log(string.Format("RequestProcessReceipt : {0}", aliPayResult));
        OnRequestProcessReceiptCallback(true, null, userData);
    }

    void OnRequestProcessReceiptCallback(bool result, Hashtable data, Hashtable userData)
    {
        if (result)
        {
            // The success payload carries product_id and through_cargo so listeners can match it
            // to the purchase that started it.
            Dictionary<string, object> jsonData = new Dictionary<string, object>();
            jsonData.Add("product_id", userData["product_id"].ToString());
            jsonData.Add("through_cargo", userData["through_cargo"].ToString());
            string jsonString = HSMiniJSON.Json.Serialize(jsonData);
            TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, jsonString);
            Log(string.Format("BroadcastMessage Success: {0}", jsonString));
        }
    }

    void CallAlipaySetSandBox()
    {
        Log("CallAlipaySetSandBox");
        string bundleId = SettingReader.Instance.GetBundleID();
        // Uses the AlipayFacade class found under the app's bundle id, the same lookup
        // CallAlipayBuy performs.
        AndroidJavaClass javaPlayer = new AndroidJavaClass(bundleId + ".AlipayFacade");
        javaPlayer.CallStatic("SetSandBoxMode");
    }

    void CallAlipayBuy(string detailSigned, string jsonUserData)
    {
        Log(string.Format("CallAlipayBuy({0},{1})", detailSigned, jsonUserData));
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Read before posting, because the lambda runs later on the Android UI thread, where Unity
        // objects are not accessed.
        string gameObjectName = _monoHelper.gameObject.name;
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            string bundleId = SettingReader.Instance.GetBundleID();
            AndroidJavaClass javaPlayer = new AndroidJavaClass(bundleId + ".AlipayFacade");
            // The helper's object name and method name tell Java where to send the pay result.
            javaPlayer.CallStatic("Pay", unityActivity, detailSigned, jsonUserData, gameObjectName, "OnCallAlipayBuyCallback");
        }));
    }

    public void OnCallAlipayBuyCallback(string result)
    {
        Log(string.Format("OnCallAlipayBuyCallback({0})", result));


        // Result handling runs two seconds later on the helper's coroutine.
        _monoHelper.StartCoroutine(DelayCall(2.0f, () =>
        {
            Hashtable jsonResult = Utils.Json2Object(result, true) as Hashtable;
            // Only status "1" counts as success. Any other status, or a result that does not
            // parse, broadcasts ERROR_MESSAGE.
            if (jsonResult != null && jsonResult.ContainsKey("status") && jsonResult["status"].ToString() == "1")
            {
                Hashtable userData = Utils.Json2Object(jsonResult["user_data"].ToString(), true) as Hashtable;
                // alipay_result is serialized back to JSON, and RequestProcessReceipt only logs
                // it.
                RequestProcessReceipt(Utils.Object2Json(jsonResult["alipay_result"]), userData);
            }
            else
            {
                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
                Log(string.Format("aplipay not success"));
            }
        }));
    }

    /// <summary>
    /// A null callback is allowed and is skipped after the wait.
    /// </summary>
    IEnumerator DelayCall(float delayTime, Action callback)
    {
        yield return new WaitForSeconds(delayTime);
        if (callback != null)
        {
            callback();
        }
    }
}
