/*
 * Runs a WeChat Pay purchase on Android in three hops: a payment server returns signed order data,
 * the Java WechatFacade class under the app's bundle id pays it, and the result comes back by name
 * through WechatAndroidMonoHelper. StartHelper must run after SetGameObject and before Buy. It
 * creates that helper, initializes the SDK on the UI thread, builds a CNY product list from config
 * files or default prices, and broadcasts the list. Buy checks SDK support and posts the order.
 * The post's callback starts the SDK payment and passes the request along as user data, so the
 * final result can name the product and through-cargo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrapper for WechatPay for android.
/// </summary>
public class WechatPayAndroid : Ixnelix.Abstract.BasePaymentWrapper
{
    /// <summary>
    /// Method names invoked through BroadcastMessage on the target object. ERROR_MESSAGE is the
    /// fixed payload sent with every purchase error broadcast.
    /// </summary>
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    private static WechatPayAndroid _instance;
    private string _targetGameObjectName;
    private GameObject _targetGameObject;
    /// <summary>
    /// Created by StartHelper. It hosts the result coroutine, and its name is the SDK callback
    /// target, so Buy and the result handling need StartHelper to have run first.
    /// </summary>
    private WechatAndroidMonoHelper _monoHelper;

    /// <summary>
    /// Entries use the same keys as those built below; RequestReceiptDetail reads price_amount from
    /// them.
    /// </summary>
    List<Dictionary<string, object>> _allProductData = new List<Dictionary<string, object>>();

    private void Log(string log)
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
    /// Returns the first entry whose productId string matches the argument, or null.
    /// </summary>
    private Dictionary<string, object> GetProductData(string productId)
    {
        foreach (var data in _allProductData)
        {
            if (data.ContainsKey("productId") && (data["productId"].ToString() == productId))
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Restore is not supported and does nothing.
    /// </summary>
    public override void RestoreIAPCompletedTransactions()
    {
    }

    static readonly object locker = new object();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static WechatPayAndroid Instance
    {
        // Creates the wrapper with new on first access and returns that same object afterwards.
        // The helper forwards SDK callbacks to this object.
        get
        {
            if (_instance == null)
            {
                // 锁   
                lock (locker)
                {
                    _instance = new WechatPayAndroid();
                }
            }
            return _instance;
        }
    }

    private string ReceiptRequestServerUrl
    {
        // Appends the endpoint path to PaymentManager's PaymentUrl when that is set, so a base
        // ending in "/api" becomes ".../api/payment/wechat_sign_data/". Otherwise a fixed host is
        // chosen by whether the SDK environment is "sandbox".
        get
        {
            // iap中平台传过来的 payurl
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
            {
                return PaymentManager.Instance.PaymentUrl + "/payment/wechat_sign_data/";
            }
            else
            {
                if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox")
                {
                    return "https://payment-sandbox.example/payment/wechat_sign_data/";
                }
                else
                {
                    return "https://payment-cn.example/payment/wechat_sign_data/";
                }
            }
        }
    }

    private string AppId
    {
        // Uses PaymentManager's app id when it is non-empty, otherwise a fixed value per
        // environment. It is sent as appid in the order request.
        get
        {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId))
            {
                return PaymentManager.Instance.PaymentAppId;
            }
            else
            {
                if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox")
                {
                    return "YOUR_SANDBOX_PAYMENT_APP_ID";
                }
                else
                {
                    return "YOUR_PAYMENT_APP_ID";
                }
            }
        }
    }

    private string WechatAppId
    {
        // Prefixes "wx" to the configured value, so a setting of "abc" yields "wxabc".
        get
        {
            var appId = SettingReader.Instance.GetWechatAppId();
            return "wx" + appId;
        }
    }

    private GameObject TargetGameObject
    {
        // Looks the target up by name on first use and again after the cached object is destroyed.
        // If no object has the name, the result is null and broadcasts through it throw.
        get
        {
            if (!_targetGameObject)
            {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }
            return _targetGameObject;
        }
    }

    public override void SetGameObject(string gameObjectName)
    {
        // Only stores the name; it must be set before StartHelper, whose broadcast needs the
        // target.
        _targetGameObjectName = gameObjectName;
    }

    public override bool CanMakePurchases()
    {
        return true;
    }



    public override void SetCurrencyWhitelist(string whitelist)
    {
    }



    public override void StartHelper()
    {
        Log(string.Format("StartHelper"));

        // An existing helper is reused. DontDestroyOnLoad keeps the callback target alive across
        // scene loads.
        if (!_monoHelper)
        {
            var go = new GameObject("InstanceWechatAndroidMonoHelper");
            DontDestroyOnLoad(go);
            _monoHelper = go.AddComponent<WechatAndroidMonoHelper>();
        }

        // init
        CallWechatInit(WechatAppId);


        // In sandbox this call only logs.
        if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox")
        {
            CallWechatSetSandBox();
        }

        // The config files are preferred when they yield at least one product; otherwise default
        // prices are used.
        if (!BuildProductListFromConfigFiles())
        {
            BuildProductListFromCode();
        }

        // The list goes out as a JSON array, so TargetGameObject must resolve here.
        var allProducDataJson = HSMiniJSON.Json.Serialize(_allProductData);
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, allProducDataJson);
        Log("wechat product list: " + allProducDataJson);
    }

    /// <summary>
    /// Returns false and leaves the list as it is when either local file is missing. Otherwise it
    /// replaces the list and returns true only when at least one row had a default price.
    /// </summary>
    private bool BuildProductListFromConfigFiles()
    {
        Log("BuildProductListFromConfigFiles");

        if (System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json")) && System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
        {
            _allProductData = new List<Dictionary<string, object>>();


            // With config merge on, each row of the new platform table supplies its product id for
            // PaymentManager's Project. Otherwise rows of the "alipay" platform are used. Rows
            // without a default price are logged and skipped.
            if (PaymentManager.Instance.IsOpenConfigMerge)
            {
                var allPlatform = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
                foreach (var data in allPlatform)
                {
                    var project = PaymentManager.Instance.Project;
                    var productInfo = data.GetProductID(project);
                    var priceData = ConfigManager.inst.DB_IAPPrice.Get(productInfo);
                    if (priceData == null)
                    {
                        D.error(string.Format("cannot find product default price : {0}", productInfo));
                        continue;
                    }
                    var priceCNY = priceData.cny;

                    // Example: cny 30 gives "CNY 30", price_amount "30" and 30000000 micros; the
                    // long cast truncates.
                    var priceCNY_Micros = (long)(priceCNY * 1000000);
                    var productData = new Dictionary<string, object> {
                        { "productId", productInfo},
                        { "title", string.Empty},
                        { "description", string.Empty},
                        
                        { "price_currency_code", "CNY"},
                        { "price", string.Format("CNY {0}", priceCNY)},
                        { "price_amount", priceCNY.ToString()},
                        
                        { "price_amount_micros", priceCNY_Micros},
                    };
                    _allProductData.Add(productData);
                }
            }
            else
            {
                var allPlatform = ConfigManager.inst.DB_IAPPlatform.GetAll("alipay");
                foreach (var data in allPlatform)
                {
                    var priceData = ConfigManager.inst.DB_IAPPrice.Get(data.product_id);
                    if (priceData == null)
                    {
                        D.error(string.Format("cannot find product default price : {0}", data.product_id));
                        continue;
                    }
					var priceCNY = priceData.cny;

					var priceCNY_Micros = (long)(priceCNY * 1000000);
					var productData = new Dictionary<string, object> {
						{ "productId", data.product_id},
						{ "title", string.Empty},
						{ "description", string.Empty},
						
						{ "price_currency_code", "CNY"},
						{ "price", string.Format("CNY {0}", priceCNY)},
						{ "price_amount", priceCNY.ToString()},
						
						{ "price_amount_micros", priceCNY_Micros},
					};
					_allProductData.Add(productData);
                }
            }
            return _allProductData.Count > 0;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the same entry shape from PaymentManager's default price map, using the key as
    /// product id and the value as the CNY price.
    /// </summary>
    private void BuildProductListFromCode()
    {
        Log("BuildProductListFromCode");
        _allProductData = new List<Dictionary<string, object>>();
        var realPriceDic = PaymentManager.Instance.GetDefaultPrices();
        foreach (var iapGold in realPriceDic)
        {
            var productData = new Dictionary<string, object> {
                { "productId", iapGold.Key},
                { "title", string.Empty},
                { "description", string.Empty},
                
                { "price_currency_code", "CNY"},
                { "price", string.Format("CNY {0}", iapGold.Value)},
                { "price_amount", iapGold.Value.ToString()},
                
                { "price_amount_micros", (long)(1000000 * iapGold.Value)},
            };
            _allProductData.Add(productData);
        }
    }


    /// <summary>
    /// This overload only logs an error; purchases go through the three-argument Buy.
    /// </summary>
    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

    /// <summary>
    /// Requests to buy a product and expects to receive, at some later point, an response from an asynchronous request. 
    /// This response may be one of:
    ///   PluginMessage.PurchaseSucceeded
    ///   PluginMessage.PurchaseCancelled
    ///   PluginMessage.PurchaseFailed
    /// If the operation threw an exception that wasn't handled, you will also receive:
    ///   PluginMessage.PurchaseUnhandledError
    /// If the store manager is not setup properly, you will receive the message:
    ///  PluginMessage.PurchaseError
    /// The product ID is provided.  The serverId and throughCargo are passed through untouched. It is
    /// recommended that you include all information in throughCargo that you need to associate a validation request with
    /// a specific purchase.
    /// </summary>
    /// <param name="productId">Product identifier to purchase</param>
    /// <param name="serverId">Server identifier</param>
    /// <param name="throughCargo">Additional data</param>
    public override void Buy(string productId, string serverId, string throughCargo)
    {
        Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));

        // When the SDK reports no support, the error payload is broadcast and a toast says WeChat
        // is not installed or is too old.
        if (!CallWechatIsPaymentSupported())
        {
            TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
            UI.UIManager.inst.toast.Show("没有安装微信或者微信版本过低", null, 3f, false);
            return;
        }

        // throughCargo must be non-null and have at least four '|' fields. The fourth field is the
        // app server id, so "a|b|c|42" sends appservid "42"; the serverId argument itself is not
        // sent. With fewer fields, only an error is logged and nothing is broadcast.
        var splits = throughCargo.Split('|');
        if (splits.Length >= 4)
        {
            // The account's Ixnelix id is sent as uid.
            var fpid = AccountManager.Instance.IxnelixID;
            var serverIDSplit = splits[3];
            RequestReceiptDetail(fpid, serverIDSplit, productId, throughCargo);
        }
        else
        {
            D.error(string.Format("invalid throughcargo: {0}", throughCargo));
        }
    }

    private void RequestReceiptDetail(string uid, string appServerId, string productId, string throughCargo)
    {
        if (GameEngine.IsReady())
        {
            // lock gui to avoid multi-clicks
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }

        Log(string.Format("RequestReceiptDetail({0},{1},{2},{3})", uid, appServerId, productId, throughCargo));
        // Each request gets a new persistent object to host its HttpPostProcessor.
        var httpHelperGo = new GameObject();
        DontDestroyOnLoad(httpHelperGo);
        var httpMonoHelper = httpHelperGo.AddComponent<HttpPostProcessor>();

        // productId must be in the product list, because its price_amount is read directly into
        // the amount field.
        var productData = GetProductData(productId);

        var postData = new Hashtable
        {
            { "uid", uid },
            { "appid", AppId },
            { "product_id", productId },
            { "through_cargo", throughCargo },
            { "amount", productData["price_amount"].ToString() },
            { "currency_code", "CNY" },
            { "country_code", "CN" },

            //  for checking purpose    
          
             { "appservid", appServerId },
        };


        // postData is passed both as the request body and as the user data argument. The callback
        // forwards its userData to the SDK as JSON.
        httpMonoHelper.DoPost(ReceiptRequestServerUrl, postData, postData, OnRequestReceiptDetailCallback);
    }

    /// <summary>
    /// Hides the blocker. Only a successful post whose status is "ok" starts the SDK payment with
    /// data["data"]; any other outcome ends here with no broadcast.
    /// </summary>
    private void OnRequestReceiptDetailCallback(bool result, Hashtable data, Hashtable userData)
    {
        if (GameEngine.IsReady())
        {
            UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
        }

        Log(string.Format("OnRequestReceiptDetailCallback({0},{1},{2})", result, Utils.Object2Json(data), Utils.Object2Json(userData)));

        if (result == true && data != null && data.ContainsKey("status") && data["status"].ToString() == "ok")
        {
            // 客户端不再进行支付，项目确认后，获取到的 data 就是 payreq
            var detailSigned = data["data"].ToString();
            CallWechatBuy(detailSigned, Utils.Object2Json(userData));
        }
    }

    /// <summary>
    /// No server check happens here: the SDK result is logged and success is reported at once with
    /// the returned user data.
    /// </summary>
    private void RequestProcessReceipt(string wechatPayResult, Hashtable userData)
    {
        Log(string.Format("RequestProcessReceipt : {0}", wechatPayResult));

        OnRequestProcessReceiptCallback(true, null, userData);
    }

    /// <summary>
    /// Broadcasts success using product_id and through_cargo taken from the user data, which is the
    /// original order request, so the message matches the Buy that started it. A false result
    /// broadcasts nothing.
    /// </summary>
    private void OnRequestProcessReceiptCallback(bool result, Hashtable data, Hashtable userData)
    {
        if (result == true)
        {
            var allProductData = new Dictionary<string, object>();
            allProductData.Add("product_id", userData["product_id"].ToString());
            allProductData.Add("through_cargo", userData["through_cargo"].ToString());
            var allProducDataJson = HSMiniJSON.Json.Serialize(allProductData);

            TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, allProducDataJson);

            Log(string.Format("BroadcastMessage Success: {0}", allProducDataJson));
        }
    }

    /// <summary>
    /// 使用微信客户端版本判断接⼝的兼容性（支持⽀付）
    /// </summary>
    /// <returns><c>true</c>, if is payment supported was called, <c>false</c> otherwise.</returns>
    private bool CallWechatIsPaymentSupported()
    {
        // The Java class name is the bundle id plus ".WechatFacade". Unlike Init and Pay, this
        // static call runs on the calling thread.
        var bundleid = SettingReader.Instance.GetBundleID();
        var androidJavaObject = new AndroidJavaClass(bundleid + ".WechatFacade");
        var result = androidJavaObject.CallStatic<bool>("IsPaymentSupported");
        return result;
    }

    private void CallWechatInit(string appId)
    {
        Log(string.Format("CallWechatInit({0})", appId));

        // The current Unity activity is passed to Init, which runs on Android's UI thread through
        // runOnUiThread.
        var playerAndroidJavaclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity = playerAndroidJavaclass.GetStatic<AndroidJavaObject>("currentActivity");

        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            var bundleid = SettingReader.Instance.GetBundleID();
            var androidJavaObject = new AndroidJavaClass(bundleid + ".WechatFacade");
            androidJavaObject.CallStatic("Init", unityActivity, appId);
        }));
    }

    private void CallWechatSetSandBox()
    {
        // Only logs; no SDK call is made.
        Log("CallWechatSetSandBox");
    }

    private void CallWechatBuy(string detailSigned, string jsonUserData)
    {
        Log(string.Format("CallWechatBuy({0},{1})", detailSigned, jsonUserData));

        var playerAndroidJavaclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity = playerAndroidJavaclass.GetStatic<AndroidJavaObject>("currentActivity");

        // Read before the UI-thread hop. The SDK later calls OnCallWechatBuyCallback by name on
        // this helper, which forwards the call to Instance.
        var callbackGameObject = _monoHelper.gameObject.name;

        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            var bundleid = SettingReader.Instance.GetBundleID();
            var androidJavaObject = new AndroidJavaClass(bundleid + ".WechatFacade");
            androidJavaObject.CallStatic("Pay", detailSigned, jsonUserData, callbackGameObject, "OnCallWechatBuyCallback");
        }));
    }

    /// <summary>
    /// Called through WechatAndroidMonoHelper. The handling is deferred to a coroutine on that
    /// helper, so the helper must still exist when the result arrives.
    /// </summary>
    public void OnCallWechatBuyCallback(string result)
    {
        Log(string.Format("OnCallWechatBuyCallback({0})", result));

        // 微信支付SDK成功返回错误，实际支付可能成功，特此延时2秒做校验
        _monoHelper.StartCoroutine(DelayCall(2, () =>
        {
            // The result must be JSON with status "1" and a user_data string holding the order
            // request; any other result broadcasts the error payload.
            var hashTable = Utils.Json2Object(result, true) as Hashtable;
            if (hashTable != null && hashTable.ContainsKey("status") && hashTable["status"].ToString() == "1")
            {
                // The parsed user_data is the order request posted earlier, and it supplies
                // product_id and through_cargo. wechatpay_result is only logged.
                var userData = Utils.Json2Object(hashTable["user_data"].ToString(), true) as Hashtable;
                RequestProcessReceipt(Utils.Object2Json(hashTable["wechatpay_result"]), userData);
            }
            else
            {
                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
                Log("wechat payment return failed");
            }
        }));
    }
    /// <summary>
    /// Waits with WaitForSeconds, which uses scaled time, so a time scale of 0 holds the callback
    /// back. A null callback is skipped.
    /// </summary>
    private IEnumerator DelayCall(float delayTime, Action callback)
    {
        yield return new WaitForSeconds(delayTime);
        if (callback != null)
        {
            callback();
        }
    }

}
