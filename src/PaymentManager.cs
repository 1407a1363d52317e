using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixnelix.Abstract;

/// <summary>
/// The game's side of in-app purchases. It hands purchases to the store wrapper of the build's
/// channel and receives the wrapper's answers as messages on its own GameObject
/// (OnPaymentInitializeSuccess, OnPaymentPurchaseSuccess, OnPaymentPurchaseError...). A build with
/// no store wrapper cannot buy: every purchase answers failure.
/// </summary>
public class PaymentManager : MonoBehaviour
{
    private static PaymentManager _instance;

    private BasePaymentWrapper _wrapper;
    private Action<bool> _purchaseCallback;
    private string _currencyCode = string.Empty;
    /// <summary>The store's formatted price of each product it reported, by product id.</summary>
    private Dictionary<string, string> _storePrices = new Dictionary<string, string>();
    /// <summary>The store's price amount of each product it reported, by product id.</summary>
    private Dictionary<string, double> _storeAmounts = new Dictionary<string, double>();
    private bool _isPaidUser;

    public static PaymentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PaymentManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<PaymentManager>();
            }
            return _instance;
        }
    }

    /// <summary>Set from the login payload (is_open_config_merge): products come from the merged platform table.</summary>
    public bool IsOpenConfigMerge { get; set; }

    /// <summary>Overrides of the payment server's app id and base URL; empty means the settings decide.</summary>
    public string PaymentAppId { get; set; }
    public string PaymentUrl { get; set; }

    /// <summary>Seconds a purchase keeps the screen blocked when the store never answers.</summary>
    public float PurchaseLockTime
    {
        get { return 60f; }
    }

    /// <summary>The key of the merged platform table's product ids: the build's store channel.</summary>
    public string Project
    {
        get { return CustomDefine.GetChannel(); }
    }

    public bool IsPaidUser
    {
        get { return _isPaidUser; }
    }

    public void Initialize()
    {
        // The store of the build's channel: the channel defines first, then the store channel.
        _wrapper = null;
        if (CustomDefine.IsHeroDefine())
        {
            _wrapper = HeroIapAndroid.Instance;
        }
        else if (CustomDefine.IsSQWanPackage())
        {
            // The SDK's manager makes the helper object that the store wrapper hears the SDK on.
            SQWanSdkManager.Instance.CallRegisterContext();
            SQWanSdkManager.Instance.CallInit();
            _wrapper = SQWanIapAndroid.Instance;
        }
        else if (CustomDefine.IsCNDefine())
        {
            _wrapper = AlipayWechatAndroid.Instance;
        }
        else if (CustomDefine.IsU8Define())
        {
            _wrapper = U8IapAndroid.Instance;
        }
        else if (CustomDefine.GetChannel() == "amazon")
        {
            _wrapper = AmazonIapAndroid.Instance;
        }
        else if (CustomDefine.GetChannel() == "samsung")
        {
            _wrapper = SamsungIapAndroid.Instance;
        }
        else if (CustomDefine.GetChannel() == "onestore")
        {
            _wrapper = OneStorePayAndroid.Instance;
        }

        if (_wrapper == null)
        {
            D.warn("[PaymentManager] no store in this build");
            return;
        }
        _wrapper.SetGameObject(gameObject.name);
        if (_wrapper.CanMakePurchases())
        {
            _wrapper.StartHelper();
        }
    }

    /// <summary>Has the store list its products again, from the config tables loaded since it started.</summary>
    public void RefreshProducts()
    {
        if (_wrapper != null && _wrapper.CanMakePurchases())
        {
            _wrapper.StartHelper();
        }
    }

    /// <summary>The currency of the prices the store reported; empty before it reported any.</summary>
    public string GetCurrencyCode()
    {
        return _currencyCode;
    }

    /// <summary>
    /// The currency of a product's price: the store's when it reported prices, else the sign of
    /// the configured default price.
    /// </summary>
    public string GetCurrencyCode(string productId, string payId)
    {
        if (_storePrices.ContainsKey(productId) && !string.IsNullOrEmpty(_currencyCode))
        {
            return _currencyCode;
        }
        return CustomDefine.IsCNDefine() ? "¥" : "$";
    }

    /// <summary>
    /// The price text of a product: as the store formatted it, else the configured default price of
    /// pay_id; empty when neither is known.
    /// </summary>
    public string GetFormattedPrice(string productId, string payId)
    {
        string price;
        if (_storePrices.TryGetValue(productId, out price))
        {
            return price;
        }
        ConfigIAPFakePriceInfo priceInfo = ConfigManager.inst.DB_IAPPrice.Get(payId);
        if (priceInfo == null)
        {
            return string.Empty;
        }
        return GetCurrencyCode(productId, payId) + DefaultPrice(priceInfo).ToString("f2");
    }

    /// <summary>
    /// The price of a product as a number: the store's amount when it reported one, else the
    /// configured default price of pay_id; 0 when neither is known.
    /// </summary>
    public double GetRealPrice(string productId, string payId)
    {
        double amount;
        if (_storeAmounts.TryGetValue(productId, out amount))
        {
            return amount;
        }
        ConfigIAPFakePriceInfo priceInfo = ConfigManager.inst.DB_IAPPrice.Get(payId);
        if (priceInfo == null)
        {
            return 0;
        }
        return DefaultPrice(priceInfo);
    }

    /// <summary>The configured price, in yuan for the Chinese channels.</summary>
    private static double DefaultPrice(ConfigIAPFakePriceInfo priceInfo)
    {
        return CustomDefine.IsCNDefine() ? priceInfo.cny : priceInfo.price;
    }

    /// <summary>The product ids the current project sells, each once, in table order.</summary>
    public List<string> GetProducts()
    {
        List<string> products = new List<string>();
        foreach (IAPPlatformInfoNew info in ConfigManager.inst.DB_IAPPlatform_New.GetAll())
        {
            string productId = info.GetProductID(Project);
            if (!string.IsNullOrEmpty(productId) && !products.Contains(productId))
            {
                products.Add(productId);
            }
        }
        return products;
    }

    /// <summary>The configured default price of each product of the current project.</summary>
    public Dictionary<string, double> GetDefaultPrices()
    {
        Dictionary<string, double> prices = new Dictionary<string, double>();
        foreach (IAPPlatformInfoNew info in ConfigManager.inst.DB_IAPPlatform_New.GetAll())
        {
            string productId = info.GetProductID(Project);
            ConfigIAPFakePriceInfo priceInfo = ConfigManager.inst.DB_IAPPrice.Get(productId);
            if (priceInfo != null && !prices.ContainsKey(productId))
            {
                prices.Add(productId, DefaultPrice(priceInfo));
            }
        }
        return prices;
    }

    public void BuyProduct(string productId, string packageId, string groupId, string orderId, Action<bool> callback)
    {
        Hashtable cargo = new Hashtable();
        cargo["package_id"] = packageId;
        cargo["group_id"] = groupId;
        cargo["order_id"] = orderId;
        Buy(productId, packageId, cargo, callback);
    }

    public void BuyIapProduct(string productId, string iapId, string packageName, string groupName, Action<bool> callback)
    {
        Hashtable cargo = new Hashtable();
        cargo["iap_id"] = iapId;
        cargo["package_name"] = packageName;
        cargo["group_name"] = groupName;
        Buy(productId, iapId, cargo, callback);
    }

    /// <summary>
    /// The wrappers take the cargo as "uid|package or iap id|json|server id" and read its parts.
    /// </summary>
    private void Buy(string productId, string id, Hashtable cargo, Action<bool> callback)
    {
        _purchaseCallback = callback;
        if (_wrapper == null || !_wrapper.CanMakePurchases())
        {
            FinishPurchase(false);
            return;
        }
        string serverId = PlayerData.inst.userData.world_id.ToString();
        string throughCargo = string.Join("|", new string[] { PlayerData.inst.uid.ToString(), id, Utils.Object2Json(cargo), serverId });
        _wrapper.Buy(productId, serverId, throughCargo);
    }

    /// <summary>
    /// Asks the store to deliver again the purchases it completed but the game did not finish yet;
    /// called once the package list is fresh.
    /// </summary>
    public void TriggerBuy()
    {
        if (_wrapper != null)
        {
            _wrapper.RestoreIAPCompletedTransactions();
        }
    }

    /// <summary>Asks the server whether the player has paid before.</summary>
    public void GetPayStatus()
    {
        // The player's payment level, as AccountManager asks for it: above 0 once anything was paid.
        RequestManager.inst.SendLoader("Player:getPaymentLevel", Utils.Hash("uid", PlayerData.inst.uid), (bool ret, object data) =>
        {
            Hashtable ht = data as Hashtable;
            if (ret && ht != null && ht["level"] != null)
            {
                _isPaidUser = Utils.TryParseLong(ht, "level") > 0;
            }
        }, true, false);
    }

    private void FinishPurchase(bool success)
    {
        Action<bool> callback = _purchaseCallback;
        _purchaseCallback = null;
        if (callback != null)
        {
            callback(success);
        }
    }

    // Messages from the store wrapper.

    void OnPaymentInitializeSuccess(string json)
    {
        ArrayList products = Utils.Json2Object(json, true) as ArrayList;
        if (products == null)
        {
            return;
        }
        foreach (object item in products)
        {
            Hashtable product = item as Hashtable;
            if (product == null)
            {
                continue;
            }
            if (product["price_currency_code"] != null)
            {
                _currencyCode = product["price_currency_code"].ToString();
            }
            if (product["productId"] != null && product["price"] != null)
            {
                _storePrices[product["productId"].ToString()] = product["price"].ToString();
            }
            double amount;
            if (product["productId"] != null && product["price_amount"] != null && double.TryParse(product["price_amount"].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out amount))
            {
                _storeAmounts[product["productId"].ToString()] = amount;
            }
        }
    }

    void OnPaymentInitializeError(string json)
    {
        D.warn("[PaymentManager] store init failed: " + json);
    }

    void OnPaymentPurchaseSuccess(string json)
    {
        _isPaidUser = true;
        FinishPurchase(true);
    }

    void OnPaymentPurchaseError(string json)
    {
        D.warn("[PaymentManager] purchase failed: " + json);
        FinishPurchase(false);
    }
}
