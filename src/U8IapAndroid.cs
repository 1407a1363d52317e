/*
 * Builds a list of CNY-priced products and, on purchase, fills a U8PayParams request and hands it
 * to U8Warpper.Pay together with a callback object name. StartHelper must run after SetGameObject.
 * It creates a persistent helper object, builds the product list from two local config files or
 * else from PaymentManager's default prices, and broadcasts the list as JSON to the target object.
 * Buy stores the product id and through-cargo in fields. OnCallU8BuyCallback reads them two
 * seconds after a result arrives and broadcasts either success or the fixed error payload. The
 * two-argument Buy only logs an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UI;

/// <summary>
/// Wrapper for U8 payment for android.
/// </summary>
public class U8IapAndroid : Ixnelix.Abstract.BasePaymentWrapper
{
    /// <summary>
    /// Method names invoked through BroadcastMessage on the target object and its children.
    /// </summary>
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
    /// <summary>
    /// Fixed payload sent with every purchase error broadcast from this class; it carries no detail
    /// about the failure.
    /// </summary>
    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    /// <summary>
    /// Name resolved by TargetGameObject and set by SetGameObject; the field below caches the
    /// object found.
    /// </summary>
    private string _targetGameObjectName;
    private GameObject _targetGameObject;
    private static U8IapAndroid _instance;
    /// <summary>
    /// Persistent helper created by StartHelper. Buy uses its object name as the SDK callback
    /// target, so StartHelper must have run before Buy.
    /// </summary>
    private U8IAPMonoHelper _monoHelper;

    /// <summary>
    /// Product and cargo of the most recent Buy, which the result callback reports. A second Buy
    /// before the first result arrives replaces them.
    /// </summary>
    private string _productId = string.Empty;
    private string _throughCargo = string.Empty;

    /// <summary>
    /// Each entry holds productId, title, description, price_currency_code, price, price_amount and
    /// price_amount_micros. StartHelper rebuilds the list and GetProductData searches it.
    /// </summary>
    private List<Dictionary<string, object>> _allProductData = new List<Dictionary<string, object>>();

    private void Log(string log)
    {
        Debug.Log(log);
    }

    /// <summary>
    /// Subscriptions are not supported here, so both checks report false.
    /// </summary>
    public override bool GetSubsRenewing(string productId)
    {
        return false;
    }

    public override bool CanCheckSubs()
    {
        return false;
    }

    public override bool CanMakePurchases()
    {
        return true;
    }


    /// <summary>
    /// Whitelist and restore requests are ignored.
    /// </summary>
    public override void SetCurrencyWhitelist(string whitelist)
    {
    }

    public override void RestoreIAPCompletedTransactions()
    {
    }

    // u8 sdk for android not used.
    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

    /// <summary>
    /// Looks the target up by name on first use, and again whenever the cached object has been
    /// destroyed, because Unity's bool conversion treats a destroyed object as false. A new name
    /// has no effect while the previously found object still exists. If no object has the name,
    /// this returns null and the broadcasts that use it throw.
    /// </summary>
    private GameObject TargetGameObject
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

    static readonly object locker = new object();
    /// <summary>
    /// Creates the wrapper with new on first access and returns that same object on every later
    /// access.
    /// </summary>
    public static U8IapAndroid Instance
    {
        get
        {
            if (_instance == null)
            {
                // 锁   
                lock (locker)
                {
                    _instance = new U8IapAndroid();
                }
            }
            return _instance;
        }
    }

    public override void StartHelper()
    {
        Log(string.Format("StartHelper"));

        // Only one helper object is created. DontDestroyOnLoad keeps it across scene loads so the
        // SDK callback target stays valid.
        if (!_monoHelper)
        {
            var go = new GameObject("InstanceU8IAPMonoHelper");
            DontDestroyOnLoad(go);
            _monoHelper = go.AddComponent<U8IAPMonoHelper>();
        }

        // The config files win when they yield at least one product; otherwise the list is rebuilt
        // from PaymentManager's default prices.
        if (!BuildProductListFromConfigFiles())
        {
            BuildProductListFromCode();
        }

        // Sends the whole list as a JSON array to the target and its children, so the target must
        // resolve by this point.
        var allProducDataJson = HSMiniJSON.Json.Serialize(_allProductData);
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, allProducDataJson);
        Log("u8IAP product list: " + allProducDataJson);
    }
    private string ReceiptRequestServerUrl
    {
        get
        {
            return SettingReader.Instance.GetWechatURL();
        }
    }

    /// <summary>
    /// Read from SettingReader for U8Warpper's current channel. Buy sends it as appid in the
    /// extension JSON.
    /// </summary>
    private string AppId
    {
        get
        {
            return SettingReader.Instance.GetU8PaymentAppId(U8Warpper.Instance.GetCurrChannel().ToString(), CustomDefine.VNE);
        }
    }

    /// <summary>
    /// Returns false without touching the list when either local file is missing. Otherwise it
    /// replaces the list with one entry per "wechat" platform row that has a default price, logs
    /// and skips rows that lack one, and returns true only if at least one entry was added.
    /// </summary>
    private bool BuildProductListFromConfigFiles()
    {
        Log("BuildProductListFromConfigFiles");
        if (System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json")) && System.IO.File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
        {
            _allProductData = new List<Dictionary<string, object>>();


           
                var allPlatform = ConfigManager.inst.DB_IAPPlatform.GetAll("wechat");
                foreach (var data in allPlatform)
                {
                    var priceData = ConfigManager.inst.DB_IAPPrice.Get(data.product_id);
                    if (priceData == null)
                    {
                        D.error(string.Format("cannot find product default price : {0}", data.product_id));
                        continue;
                    }
                    var priceCNY = priceData.cny;

                    // Example: cny 6 gives price "CNY 6", price_amount "6" and 6000000 micros. The
                    // long cast drops any fraction of a micro.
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
          
            return _allProductData.Count > 0;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Replaces the list with one entry per default price, using the key as product id and the
    /// value as the CNY price, with the same micro conversion as the config path. An empty price
    /// map leaves an empty list.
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
    /// Linear search that returns the first entry whose productId string equals the argument, or
    /// null.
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

        // An unknown product stops the purchase with only a logged error; nothing is broadcast to
        // the target in that case.
        var productData = GetProductData(productId);
        if (_allProductData == null || _allProductData.Count == 0 || productData == null)
        {
            D.error("can not find product");
            return;
        }

        // Clears the full-screen wait blocker, but only once the engine is ready.
        if (GameEngine.IsReady())
        {
            UIManager.inst.HideSystemBlocker("FullScreenWait");
        }

        // throughCargo must be non-null. The second '|' field is used only when there are at least
        // three fields: "x|1001|y" gives headcargo "1001" and giftId 1001, while "x|1001" leaves
        // headcargo empty and giftId 0.
        var splits = throughCargo.Split('|');
        var headcargo = string.Empty;
        if (splits.Length > 2)
            headcargo = splits[1];

        string productName = string.Empty;
        string productDesc = string.Empty;
        int giftId = 0;
        int.TryParse(headcargo, out giftId);

        // With a head cargo, the name is the store package's localized group name. Daily recharge
        // types 1 to 3 replace it with a pack key, other types keep the package name, and a name
        // that is still empty becomes "Unkonw". Name and description are always equal in this
        // branch.
        if (!string.IsNullOrEmpty(headcargo))
        {
            IAPStorePackage iapConfig = IAPStorePackagePayload.Instance.GetIAPStorePackage(headcargo);

            if (iapConfig != null)
            {
                productName = productDesc = ScriptLocalization.Get(iapConfig.group.name, true);
            }

            if (giftId > 0)
            {
                var dailyRechargeData = IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackage(giftId);

                if (dailyRechargeData != null)
                {

                    switch (dailyRechargeData.type)
                    {

                        case 1:
                            productName = productDesc = "iap_daily_gift_pack_mega_name";

                            break;

                        case 2:
                            productName = productDesc = "iap_daily_gift_pack_super_name";

                            break;

                        case 3:
                            productName = productDesc = "iap_daily_gift_pack_royal_name";

                            break;


                    }
                }

            }
            if (string.IsNullOrEmpty(productName))
            {
                productName = productDesc = "Unkonw";
            }
        }
        else
        {
            // Without a head cargo, a gold product gets a label built from its gold count;
            // otherwise a month card gets its translated name and description. If neither matches,
            // both stay empty.
            var iapGold = ConfigManager.inst.DB_IAPGold.GetByProductId(productId);
            if (iapGold != null)
            {
                productName = productDesc = "金币 x" + iapGold.gold;
            }
            else
            {
                var iapMonthCard = ConfigManager.inst.DB_IAPMonthCard.GetIAPMonthCardInfoByProductId(productId);
                if (iapMonthCard != null)
                {
                    productName = Utils.XLAT( iapMonthCard.name );
                    productDesc = Utils.XLAT(iapMonthCard.description);
                }
            }
        }

        Log("Product name  is " + productName);

        // OnCallU8BuyCallback builds its success message from these fields.
        _productId = productId;
        _throughCargo = throughCargo;

        var param = new U8PayParams();
        param.productId = productId;
        param.productDesc = productDesc;
        param.productName = productName;
        param.buyNum = 1;

        // Only whole-number amounts parse. "6" gives price 6, while "6.5" fails and leaves price
        // at 0.
        var priceStr = productData["price_amount"].ToString();
        int price = 0;
        int.TryParse(priceStr, out price);

        Log("Product price is " + price);

        param.price = price;

        // Defaults apply when there is no user info: serverId "12" gives serverName "K12", with
        // empty role fields. With user info, every field is overwritten, and roleLevel must be an
        // integer string or int.Parse throws.
        var userInfo = AccountManager.Instance.GetUserInfo();
        param.serverId = string.Empty;
        param.serverName = "K" + serverId;
        param.roleId = string.Empty;
        param.roleName = string.Empty;
        param.roleLevel = 0;
        param.vip = "1";//无vip体系
        if (userInfo != null)
        {
            param.serverId = userInfo["serverId"];
            param.serverName = userInfo["serverName"];
            param.roleId = userInfo["roleId"];
            param.roleName = userInfo["roleName"];
            param.roleLevel = int.Parse(userInfo["roleLevel"]);
            param.vip = userInfo["vip"];
        }

        // The SDK reports back by name to this persistent helper object.
        var callbackGameObject = _monoHelper.gameObject.name;
      
        // The extension JSON carries roleId as fpid, the channel app id, the serverId argument as
        // appservid, and the through-cargo unchanged.
        var extension = new Dictionary<string, string>();
        extension.Add("fpid", param.roleId);
        extension.Add("appid", AppId);
        extension.Add("appservid", serverId);

        extension.Add("through_cargo", throughCargo);

        param.extension = Utils.Object2Json(extension);
        Log("Product param is " + param);
        U8Warpper.Instance.Pay(param, callbackGameObject, "OnCallWechatBuyCallback");

    }

    /// <summary>
    /// Hides the wait blocker, then parses the result two seconds later. A status whose string form
    /// is "1" broadcasts success with the stored product id and through-cargo. Any other result,
    /// including one that is not a JSON object with that status, broadcasts the fixed error
    /// payload.
    /// </summary>
    public void OnCallU8BuyCallback(string result)
    {
        Log(string.Format("OnCallWechatBuyCallback({0})", result));

        if (GameEngine.IsReady())
        {
            UIManager.inst.HideSystemBlocker("FullScreenWait");
        }

        Utils.ExecuteInSecs(2.0f, () =>
        {
            var hashTable = Utils.Json2Object(result, true) as Hashtable;
            if (hashTable != null && hashTable.ContainsKey("status") && hashTable["status"].ToString() == "1")
            {
                var allProductData = new Dictionary<string, object>();
                allProductData.Add("product_id", _productId);
                allProductData.Add("through_cargo", _throughCargo);
                var allProducDataJson = HSMiniJSON.Json.Serialize(allProductData);

                TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, allProducDataJson);

                Log(string.Format("BroadcastMessage Success: {0}", allProducDataJson));
            }
            else
            {

                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
                Log("u8 payment return failed");
            }
        });
    }
}
