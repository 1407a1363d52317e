/*
 * Payment backend for the Android build that runs purchases through the native SDK wrapped by
 * SQWanSdkManager. StartHelper builds the product list and broadcasts it as JSON to the GameObject
 * named through SetGameObject. The list comes from config tables when both local config files
 * exist, and from a built-in price table otherwise. A purchase first posts to the game's payment
 * server to obtain a transaction id, and on an OK reply calls SQWanSdkManager.CallPay with that id
 * and the list price. The native result comes back through SQWanHelper to OnPaymentSuccess or
 * OnPaymentFailure, which only log and hide the UI blocker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ixnelix;
using Ixnelix.Abstract;
using HSMiniJSON;
using UI;
using UnityEngine;
using DB;

/// <summary>
/// 37玩发行外部渠道
/// </summary>
public class SQWanIapAndroid : BasePaymentWrapper
{
    /// <summary>
    /// Method name that receives the product-list JSON, through BroadcastMessage on the target
    /// object and its children.
    /// </summary>
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";

    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";
    /// <summary>
    /// Sent to the payment server as plugion_version. COUNTRY_CODE is sent as country_code and is
    /// also the source of currency_code in the init-tid request.
    /// </summary>
    private const string PLUGIN_VERSION = "1.0";
    private const string COUNTRY_CODE = "CN";
    private static SQWanIapAndroid _instance;

    private SQWanHelper _monoHelper;
    private string _targetGameObjectName;
    private GameObject _targetGameObject;

    private static readonly object locker = new object();

    /// <summary>
    /// Product entries shared by the list builders and the price lookups. Each entry holds
    /// productId, title, description, price_currency_code, price, price_amount and
    /// price_amount_micros, and GetProductPrice reads price_amount back by productId.
    /// </summary>
    private List<Dictionary<string, object>> allProductData = new List<Dictionary<string, object>>();

    /// <summary>
    /// Created on first access. Construction needs the SQWanHelper GameObject to exist already, so
    /// SQWanSdkManager.Instance must be touched first, because its constructor creates that object.
    /// </summary>
    public static SQWanIapAndroid Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (locker)
                {
                    _instance = new SQWanIapAndroid();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Points the helper's payment callbacks at this instance, replacing any handlers assigned
    /// there before.
    /// </summary>
    public SQWanIapAndroid()
    {
        GameObject obj = GameObject.Find("SQWanHelper");
        _monoHelper = obj.GetComponent<SQWanHelper>();

        _monoHelper.PaymentFailureHandler = OnPaymentFailure;
        _monoHelper.PaymentSuccessHandler = OnPaymentSuccess;

    }

    public override void RestoreIAPCompletedTransactions()
    {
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
    /// Looked up by the name given to SetGameObject on first use. It is looked up again whenever
    /// the cached object reads as null, which for a Unity object also covers a destroyed one.
    /// SetGameObject therefore has to run before StartHelper broadcasts the product list.
    /// </summary>
    public GameObject TargetGameObject
    {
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
        _targetGameObjectName = gameObjectName;
    }

    public override bool CanMakePurchases()
    {
        return true;
    }

    /// <summary>
    /// The config tables are tried first. The built-in list is used when the config files are
    /// missing or yield no product.
    /// </summary>
    public override void StartHelper()
    {
        SQWanSdkManager.Log("StartHelper");
        //如果配置文件缺失，则使用代码拼装的默认产品包信息
        if (!BuildProductListFromConfigFiles())
        {
            BuildProductListFromCode();
        }
    }

    private void BuildProductListFromCode()
    {
        SQWanSdkManager.Log("BuildProductListFromCode");
        // Clearing first keeps a repeat call from appending a second copy of every product.
        allProductData.Clear();
        // Maps product ids to prices in whole yuan. Each value feeds both the display strings and
        // the micro amount.
        Dictionary<string, double> productlList1 = new Dictionary<string, double>
        {
            { "com.ixnelix.koa.month0", 30 },
            { "com.ixnelix.koa.month1", 68},
            { "com.ixnelix.koa.month2", 128 },
            { "com.ixnelix.koa.gold0", 6 },
            { "com.ixnelix.koa.gold1", 30 },
            { "com.ixnelix.koa.gold2", 68 },
            { "com.ixnelix.koa.gold3", 128 },
            { "com.ixnelix.koa.gold4", 328 },
            { "com.ixnelix.koa.gold5", 648 },
			{ "com.ixnelix.koa.subscription0", 198 },
			{ "com.ixnelix.koa.cn.dailyrecharge", 6 },
			{ "com.ixnelix.koa.cn.dailyrecharge0", 30 },
			{ "com.ixnelix.koa.cn.dailyrecharge1", 68 },
			{ "com.ixnelix.koa.cn.dailyrecharge2", 128 },
        };
    
		foreach (KeyValuePair<string, double> product in productlList1)
        {
            // Example: gold0 at 6 becomes price "¥ 6", price_amount "6" and price_amount_micros
            // 6000000. Title and description stay empty.
            Dictionary<string, object> productData = new Dictionary<string, object>
            {
                { "productId",product.Key},
                { "title",string.Empty},
                { "description",string.Empty},
                { "price_currency_code",  "¥"},
                { "price", string.Format("¥ {0}",product.Value)},
                { "price_amount", product.Value.ToString() },
                { "price_amount_micros", (long)(1000000 * product.Value) }
            };
            allProductData.Add(productData);
        }
        // The receiver gets the whole list as one JSON array string.
        var product_json = Json.Serialize(allProductData);
        this.TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, product_json);
        SQWanSdkManager.Log("37wan product list(by code): " + product_json);

    }

    private bool BuildProductListFromConfigFiles()
    {
        SQWanSdkManager.Log("BuildProductListFromConfigFiles");
		// Both files must exist at their local paths. Otherwise no table is read, and returning
		// false sends the caller to the built-in list.
		if(File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json")) && File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
        {
            this.allProductData.Clear();
			// The merge flag picks the table. The merged table yields ids through GetProductID
			// with the current project. The other table is filtered by the "cn37" key and yields
			// product_id directly.
			if(PaymentManager.Instance.IsOpenConfigMerge)
			{
				var all = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
				SQWanSdkManager.Log("all 37wan platform info size: " + all.Count);
				foreach (var p in all)
				{
					var price = ConfigManager.inst.DB_IAPPrice.Get(p.pay_id);
					// A product without a default price row is logged and left out of the list
					// rather than being listed at 0.
					if (price == null)
					{
						SQWanSdkManager.Log(string.Format("cannot find product default price : {0}",p.pay_id));
						continue;
					}
					// Display strings use the price truncated to whole yuan, while micros keep the
					// fraction. For example, cny 6.5 gives "¥ 6" and "6" but 6500000 micros.
					double p1 = price.cny;
					long p2 = (long)(p1 * 1000000);
					string projectId = PaymentManager.Instance.Project;
					Dictionary<string, object> productData = new Dictionary<string, object>
					{
						{ "productId",p.GetProductID(projectId)},
						{ "title",string.Empty},
						{ "description",string.Empty},
						{ "price_currency_code",  "¥"},
						{ "price", string.Format("¥ {0}",(int)p1)},
						{ "price_amount", string.Format("{0}", (int)p1) },
						{ "price_amount_micros", p2 }
					};
					SQWanSdkManager.Log(string.Format("Add product data, curreny_code {0}, price {1}", productData["price_currency_code"].ToString(), productData["price"].ToString()));
					allProductData.Add(productData);
				}
				
			}
			else
			{
				var all = ConfigManager.inst.DB_IAPPlatform.GetAll("cn37");
				SQWanSdkManager.Log("all 37wan platform info size: " + all.Count);
				foreach (var p in all)
				{
					var price = ConfigManager.inst.DB_IAPPrice.Get(p.pay_id);
					if (price == null)
					{
						SQWanSdkManager.Log(string.Format("cannot find product default price : {0}",p.pay_id));
						continue;
					}
					double p1 = price.cny;
					long p2 = (long)(p1 * 1000000);
					Dictionary<string, object> productData = new Dictionary<string, object>
					{
						{ "productId",p.product_id},
						{ "title",string.Empty},
						{ "description",string.Empty},
						{ "price_currency_code",  "¥"},
						{ "price", string.Format("¥ {0}",(int)p1)},
						{ "price_amount", string.Format("{0}", (int)p1) },
						{ "price_amount_micros", p2 }
					};
					SQWanSdkManager.Log(string.Format("Add product data, curreny_code {0}, price {1}", productData["price_currency_code"].ToString(), productData["price"].ToString()));
					allProductData.Add(productData);
				}
			}
            // The list is broadcast even if it ended up empty. The return value reports whether
            // any product was added.
            var product_json = Json.Serialize(allProductData);
            this.TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, product_json);
            SQWanSdkManager.Log("37wan product list(by config): " + product_json);
            return allProductData.Count > 0;
        }
        return false;
    }

    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

    /// <summary>
    /// Currency code derived from the fixed country code through GlobalizationCodeConverter.
    /// </summary>
    private string CurrecyCode
    {
        get
        {
            return GlobalizationCodeConverter.CountryCodeToCurrencyCode(COUNTRY_CODE);
        }
    }

    /// <summary>
    /// Searches the list linearly by productId. The first match's price_amount string is turned
    /// into an int through DatabaseTools.UpdateData, starting from 0. An unknown id logs and
    /// returns 0, and that 0 then goes out as the amount in the init-tid request and in CallPay.
    /// </summary>
    private int GetProductPrice(string productId)
    {
        for (int i = 0, length = allProductData.Count; i < length; i++)
        {
            Dictionary<string, object> product = allProductData[i];
            if (product["productId"].ToString() == productId)
            {
                int price = 0;
                DatabaseTools.UpdateData(product["price_amount"].ToString(), ref price);
                return price;
            }
        }
        SQWanSdkManager.Log(string.Format("The product id cannot find price, {0}", productId));
        return 0;
    }

    /// <summary>
    /// Builds the display name from the whole-yuan price, so an unknown product gets a name
    /// containing 0.
    /// </summary>
    private string GetProductName(string productId)
    {
        return string.Format("{0}元的商品", GetProductPrice(productId));
    }

    /// <summary>
    /// This only starts the server request. The native payment opens later, in OnInitTidCallback,
    /// if the server answers OK.
    /// </summary>
    public override void Buy(string productId, string serverId, string throughCargo)
    {
        SQWanSdkManager.Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
        RequestInitTid(productId, serverId, throughCargo);
    }

    private void RequestInitTid(string productId, string serverId, string throughCargo)
    {
        // HttpPostProcessor needs a host GameObject. This one is kept across scene loads so the
        // reply can still arrive after a scene change.
        GameObject obj = new GameObject();
        GameObject.DontDestroyOnLoad(obj);
        HttpPostProcessor httpProcessor = obj.AddComponent<HttpPostProcessor>();
        // The same table is sent as the post fields and handed back as user data, which is how the
        // callback learns the product id.
        Hashtable headerMap = new Hashtable();
        headerMap.Add("product_id", productId);
        headerMap.Add("through_cargo", throughCargo);
        headerMap.Add("appservid", serverId);
        headerMap.Add("appid", this.AppId);
        headerMap["uid"] = PlayerData.inst.uid;
        // Amount is the whole-yuan price from the product list, or 0 when the id is not in it.
        headerMap["amount"] = this.GetProductPrice(productId);
        headerMap["country_code"] = COUNTRY_CODE;
        headerMap["currency_code"] = CurrecyCode;
        headerMap["plugion_version"] = PLUGIN_VERSION;
        httpProcessor.DoPost(InitTidUrl, headerMap, headerMap, this.OnInitTidCallback);
    }

    private void OnInitTidCallback(bool result, Hashtable data, Hashtable userData)
    {
        SQWanSdkManager.Log(string.Format("OnInitTidCallback {0} {1} {2}", result, (data != null ? Utils.Object2Json(data) : "null"), (userData != null ? Utils.Object2Json(userData) : "null")));
        // A failed request, or a null reply or null user data, ends in the final else with only a
        // log line.
        if (result == true && data != null && userData != null)
        {
            SQWanSdkManager.Log("OnInitTidCallback success");
            string status = string.Empty;
            if (data.ContainsKey("status"))
            {
                status = data["status"] as string;
            }
            // A missing or non-string status reads as not OK, so only an exact "OK" leads to
            // payment.
            if (status == "OK")
            { //init tid success, then payment
                // A missing tid is passed on to CallPay as an empty string.
                string tid = string.Empty;
                if (data.ContainsKey("tid"))
                {
                    tid = data["tid"] as string;
                }
                SQWanSdkManager.Log("OnInitTidCallback status ok, tid: " + tid);
                string productId = string.Empty;
                if (userData.ContainsKey("product_id"))
                {
                    productId = userData["product_id"] as string;
                }
                // Arguments go to CallPay by position. They are: tid as the order id, the product
                // name, a fixed currency label, and the world id both as server id and inside the
                // server name. Then come an empty extra, the uid and user name for the role, the
                // stronghold level, the whole-yuan price and a fixed 10.
                SQWanSdkManager.Instance.CallPay(tid, GetProductName(productId), "金币",
                                                 string.Format("{0}", PlayerData.inst.userData.world_id),
                                                 string.Format("王国：{0}", PlayerData.inst.userData.world_id),
                                                 string.Empty,
                                                 string.Format("{0}", PlayerData.inst.uid),
                                                 PlayerData.inst.userData.userName,
                                                 CityManager.inst.mStronghold.mLevel,
                                                 GetProductPrice(productId),
                                                 10
                                                );
            }
            else
            {
                string reason = string.Empty;
                if (data.ContainsKey("reason"))
                {
                    reason = data["reason"] as string;
                }
                SQWanSdkManager.Log("OnInitTidCallback status error, reason: " + reason);
            }
        }
        else
        {
            SQWanSdkManager.Log("OnInitTidCallback fail");
        }
    }

    private string Generate37OrderId()
    {
        return string.Format("{0}_{1}", PlayerData.inst.uid, NetServerTime.inst.LocalTimestamp);
    }

    /// <summary>
    /// Called through the SQWanHelper payment handlers when native reports a result. Success and
    /// failure both just log and hide the blocker.
    /// </summary>
    public void OnPaymentSuccess()
    {
        SQWanSdkManager.Log("Pay success");
        UIManager.inst.HideManualBlocker();
    }

    public void OnPaymentFailure()
    {
        SQWanSdkManager.Log("Pay failure");
        UIManager.inst.HideManualBlocker();
    }

    public override void SetCurrencyWhitelist(string whitelist)
    {
    }

    /// <summary>
    /// A configured PaymentAppId takes priority. Otherwise a fixed id is chosen by whether the SDK
    /// environment is "sandbox".
    /// </summary>
    private string AppId
    {
        get
        {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId))
            {
                return PaymentManager.Instance.PaymentAppId;
            }
            if (IxnelixSdk.Instance.Environment == "sandbox")
            {
                return "156";
            }
            else
            {
                return "10";
            }
        }
    }

    /// <summary>
    /// A configured PaymentUrl gets the init-tid path appended. Otherwise a fixed host is chosen by
    /// environment. The result ends with a slash in all three cases.
    /// </summary>
    private string InitTidUrl
    {
        get
        {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
            {
                return PaymentManager.Instance.PaymentUrl + "/payment/cn37_init_tid/";
            }
            if (IxnelixSdk.Instance.Environment == "sandbox")
            {
                return "https://payment-sandbox.example/payment/cn37_init_tid/";
            }
            else
            {
                return "https://payment-cn.example/payment/cn37_init_tid/";
            }
        }
    }
}
