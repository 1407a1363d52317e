/*
 * Sells in-game products through the Amazon IAP v2 plugin from a single shared instance, with
 * warning 0618 (use of obsolete members) silenced for the file. The constructor loads a JSON cache
 * of per-product receipt parameters, and StartHelper requests product data. The product-data
 * response broadcasts prices to the game and then asks the store for unfinished purchases. Buy
 * saves the receipt parameters for a product before starting the store purchase. Each successful
 * purchase or recovered receipt is posted with those parameters to the payment server through a
 * temporary HttpPostProcessor, and the server reply decides whether fulfillment is reported and
 * whether success or error is broadcast. SetGameObject must name the receiving GameObject before
 * any response arrives.
 */
#pragma warning disable 0618
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ixnelix;
using Ixnelix.Abstract;
using com.amazon.device.iap.cpt;

/// <summary>
/// Several overrides of BasePaymentWrapper do nothing or return fixed values here: subscriptions,
/// restore and the currency whitelist.
/// </summary>
public class AmazonIapAndroid : BasePaymentWrapper {

    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
    /// <summary>
    /// Every failure path broadcasts this same fixed payload, so the game receives no store or
    /// server detail about why a purchase failed.
    /// </summary>
    private const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    private const string PLUGIN_VERSION = "1.1";

    /// <summary>
    /// Filled by OnGetProductDataResponseDelegate, one dictionary per available SKU; it stays empty
    /// until that response arrives, so GetProductData returns null before then.
    /// </summary>
    private List<Dictionary<string,object>> _allProductData = new List<Dictionary<string,object>>();
    /// <summary>
    /// Maps the request id returned by Purchase to the product bought; added in Buy and removed
    /// once OnPurchaseResponse handles that request.
    /// </summary>
    private Dictionary<string, string> _allRequestProductId = new Dictionary<string, string>();
    /// <summary>
    /// Written to the cache file on every change, so parameters set in Buy survive an app restart
    /// and can still be matched to receipts recovered later; keyed only by product id, so a second
    /// Buy of the same product replaces the first entry.
    /// </summary>
    private Hashtable _allReceiptParameters = new Hashtable();// product id -> parameter 
    /// <summary>
    /// Digits and the decimal point; the first of these in a store price string marks where the
    /// number starts and the currency prefix ends.
    /// </summary>
    private char[] NumberCharArray = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
    /// <summary>
    /// Product ids from PaymentManager, read once in LoadAllReceiptParam during construction;
    /// StartHelper requests data for exactly this list.
    /// </summary>
    private List<string> _allProducts;


    /// <summary>
    /// Reads the receipt-parameter cache and the product list at construction, so the first
    /// Instance access touches the file system and PaymentManager.Instance.
    /// </summary>
    public AmazonIapAndroid() {
        LoadAllReceiptParam();
    }

    private static readonly object locker = new object();
    /// <summary>
    /// Subscriptions are not handled by this wrapper: renewal is always reported false and
    /// CanCheckSubs returns false.
    /// </summary>
    public override bool GetSubsRenewing(string productId)
    {
        return false;
    }

    public override bool CanCheckSubs()
    {
        return false;
    }

    /// <summary>
    /// Linear search on the productId entry; returns null when product data has not arrived yet or
    /// the store listed the SKU as unavailable.
    /// </summary>
    private Dictionary<string, object> GetProductData(string productId) {
        foreach (Dictionary<string, object> product_data in _allProductData) {
            if (product_data.ContainsKey("productId") && product_data["productId"].ToString() == productId) {
                return product_data;
            }
        }
        return null;
    }

    private static AmazonIapAndroid _instance = null;
    /// <summary>
    /// Creates the shared instance on first access, which is when the constructor's file and
    /// PaymentManager reads run.
    /// </summary>
    public static AmazonIapAndroid Instance {
        get {
            if (_instance == null) {
                lock (locker) {
                    _instance = new AmazonIapAndroid();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Nothing is restored here; unfinished purchases are instead recovered through the
    /// purchase-updates request sent after product data loads.
    /// </summary>
    public override void RestoreIAPCompletedTransactions() {
        return;
    }

    #region receiptParameters cache

    /// <summary>
    /// The whole parameter table is kept as one JSON file under Application.persistentDataPath,
    /// which persists across app launches.
    /// </summary>
    private string ReceiptParamCacheFilePath {
        get {
            return System.IO.Path.Combine(Application.persistentDataPath, "amazon_cache.json");
        }
    }

    #endregion

    // Assumption: the same productId purchase flow will not duplicate

    private string ReceiptProcessServerUrl {
        // A configured PaymentManager.PaymentUrl wins; otherwise the environment reported by
        // IxnelixSdk picks the sandbox or production endpoint. It is read on every post, so a
        // changed setting applies to the next receipt.
        get {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl)) {
                return PaymentManager.Instance.PaymentUrl + "/callback/amazoniap/";
            }
            if (IxnelixSdk.Instance.Environment == "sandbox") {
                return @"https://payment-sandbox.billing.example/callback/amazoniap/";
            }
            else {
                return @"https://payment.billing.example/callback/amazoniap/";
            }
        }
    }

    private string AppId {
        // Same precedence as the server URL: a configured PaymentAppId first, then the sandbox or
        // production value chosen by environment.
        get {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId)) {
                return PaymentManager.Instance.PaymentAppId;
            }
            if (IxnelixSdk.Instance.Environment == "sandbox") {
                return "YOUR_SANDBOX_APP_ID";
            }
            else {
                return "YOUR_PRODUCTION_APP_ID";
            }
        }
    }

    private IAmazonIapV2 IapService {
        // On first access this registers the three response handlers with the plugin, and the null
        // check keeps them from being added twice. Handlers exist only after a caller has gone
        // through this property, which StartHelper and Buy both do.
        get {
            if (_iapService == null) {
                _iapService = AmazonIapV2Impl.Instance;
                _iapService.AddPurchaseResponseListener(this.OnPurchaseResponse);
                _iapService.AddGetPurchaseUpdatesResponseListener(this.OnGetPurchaseUpdatesResponse);
                _iapService.AddGetProductDataResponseListener(this.OnGetProductDataResponseDelegate);
            }
            return AmazonIapV2Impl.Instance;
        }
    }

    private IAmazonIapV2 _iapService;
    private string _targetGameObjectName;
    private GameObject _targetGameObject;
    private GameObject TargetGameObject
    {
        get
        {
            // GameObject.Find returns null when nothing has that name, so the lookup repeats on
            // each access until the target exists; once found, the reference is kept even if
            // SetGameObject later sets another name.
            if(_targetGameObject == null)
            {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }
            return _targetGameObject;
        }
    }
    #region request product id
    private void AddRequestProductId(string requestId, string productId) {
        AmazonLog(string.Format("AddRequestProductId {0}={1}", requestId, productId));
        // Replaces any earlier mapping for the same request id instead of letting Dictionary.Add
        // throw on a duplicate key.
        if (_allRequestProductId.ContainsKey(requestId)) {
            _allRequestProductId.Remove(requestId);
        }
        _allRequestProductId.Add(requestId, productId);
    }

    private void RemoveRequestProductId(string requestId) {
        AmazonLog(string.Format("RemoveRequestProductId {0}", requestId));
        if(_allRequestProductId.ContainsKey(requestId)) {
            _allRequestProductId.Remove(requestId);
        }
    }

    #endregion

    public override void SetCurrencyWhitelist(string whitelist){

    }
    /// <summary>
    /// Returns an empty string for an unknown or already removed request id.
    /// </summary>
    private string GetRequestProductId(string requestId) {
        string productId = string.Empty;
        if (_allRequestProductId.ContainsKey(requestId)) {
            productId = _allRequestProductId[requestId];
        }
        AmazonLog(string.Format("GetRequestProductId {0} = {1}", requestId, productId));
        return productId;
    }
    
    #region receiptParameters

    private Hashtable GetReceiptParamByProductId(string productId) {
        Hashtable receiptParam = null;
        // A cached entry is returned by reference, so fields that callers add later (currency
        // code, receipt id) change the cached table itself.
        if (_allReceiptParameters.ContainsKey(productId)) {
            receiptParam = _allReceiptParameters[productId] as Hashtable;
        }
        else {
            // The fallback covers receipts with no matching Buy in this install, such as purchases
            // started outside the game's flow. It mirrors Buy's fields with empty through_cargo
            // and appservid, and it is not stored in the cache.
            D.error("cache of receipt parameter already cleared.");
            receiptParam = new Hashtable();
            receiptParam.Add("product_id", productId);
            receiptParam.Add("through_cargo", string.Empty);
            receiptParam.Add("appid", AppId);
            receiptParam.Add("appservid", string.Empty);
            receiptParam.Add("uid", AccountManager.Instance.IxnelixID);
            receiptParam.Add("vcurrency_key", "point");
        }
        AmazonLog(string.Format("GetReceiptParamByProductId {0} = {1}", productId, Utils.Object2Json(receiptParam)));
        return receiptParam;
    }

    private void AddReceiptParam(string productId, Hashtable param) {
        AmazonLog(string.Format("AddReceiptParam {0} = {1}", productId, Utils.Object2Json(param)));
        if(_allReceiptParameters.ContainsKey(productId)) {
            _allReceiptParameters.Remove(productId);
        }
        _allReceiptParameters.Add(productId, param);
        // Every change rewrites the whole cache file synchronously on the calling thread.
        SaveAllReceiptParam();
    }

    private void RemoveReceiptParam(string productId) {
        AmazonLog(string.Format("RemoveReceiptParam {0}", productId));
        if(_allReceiptParameters.ContainsKey(productId)) {
            _allReceiptParameters.Remove(productId);
        }
        SaveAllReceiptParam();
    }

    private void LoadAllReceiptParam() {
        // The product list is captured here only once; later changes in PaymentManager are not
        // seen by StartHelper.
        _allProducts = PaymentManager.Instance.GetProducts();
        if(System.IO.File.Exists(ReceiptParamCacheFilePath)) {
            string allReceiptJson = System.IO.File.ReadAllText(ReceiptParamCacheFilePath);
            AmazonLog(string.Format("LoadAllReceiptParam {0}", allReceiptJson));
            // If the file content does not parse to a Hashtable, the in-memory table stays empty
            // and the next save overwrites the file.
            Hashtable paramCache = Utils.Json2Object(allReceiptJson, true) as Hashtable;
            if(paramCache != null) {
                _allReceiptParameters = paramCache;
            }
        }
    }

    private void SaveAllReceiptParam() {
        string allReceiptJson = Utils.Object2Json(_allReceiptParameters);
        System.IO.File.WriteAllText(ReceiptParamCacheFilePath, allReceiptJson);
    }

    private void ClearAllReceiptParam() {
        AmazonLog("ClearAllReceiptParam");
        // Memory and file are cleared together so the two stay in step.
        _allReceiptParameters.Clear();
        SaveAllReceiptParam();
    }

    private int GetAllReceiptParamCount() {
        AmazonLog(string.Format("GetAllReceiptParamCount {0}", _allReceiptParameters.Count));
        return _allReceiptParameters.Count;
    }

    #endregion

    /// <summary>
    // 设置回调的Gameobject名字
    /// </summary>
    public override void SetGameObject(string gameObjectName) {
        _targetGameObjectName = gameObjectName;
    }

    /// <summary>
    /// Always reports true without asking the store.
    /// </summary>
    public override bool CanMakePurchases() {
        return true;
    }

    #region Field Fun

    public override void  StartHelper(){
        AmazonLog(string.Format("StartHelper"));
        // Requests data for every configured product id. The answer arrives asynchronously in
        // OnGetProductDataResponseDelegate; requestOutput carries only the request id.
        SkusInput skus = new SkusInput();
        skus.Skus = new List<string>();
        foreach(string productId in _allProducts) {
            skus.Skus.Add(productId);
        }
        RequestOutput requestOutput = IapService.GetProductData(skus);
        AmazonLog(requestOutput.ToJson());
    }

    public override void Buy(string productId, string throughCargo) {
        D.error("have not implement");
    }
    #endregion


    /// <summary>
    /// Sends a purchase-updates request with Reset set to true, and the results arrive in
    /// OnGetPurchaseUpdatesResponse. It uses AmazonIapV2Impl.Instance directly, relying on handlers
    /// already registered through IapService.
    /// </summary>
    void GetUnFinishedReceiptFromAmazon() {
        AmazonLog(string.Format("GetUnFinishedReceiptFromAmazon"));
        IAmazonIapV2 iapService = AmazonIapV2Impl.Instance;
        ResetInput resetObj = new ResetInput();
        resetObj.Reset = true;
        iapService.GetPurchaseUpdates(resetObj);
    }


    /// <summary>
    /// Splits the cargo on '|'. With at least four fields, field 0 becomes uid and field 3 becomes
    /// appservid; for example "u1|a|b|s9" gives uid u1 and appservid s9. Fewer fields log an error
    /// and yield an empty table.
    /// </summary>
    private Hashtable GetReceiptParamFromThroughCargon(string throughCargon) {
        Hashtable receiptParam = new Hashtable();
        string[] fields = throughCargon.Split('|');
        if(fields.Length >= 4) {
            receiptParam["uid"] = fields[0];
            receiptParam["appservid"] = fields[3];
        }
        else {
            D.error("GetReceiptParamFromThroughCargon Error");
        }

        return receiptParam;
    }

    /// <summary>
    /// Order matters: the parameters are cached and saved before Purchase is called, so the
    /// purchase response can find them by SKU, even after a restart. The uid and appservid taken
    /// from the cargo are then overwritten with the account id and serverId.
    /// </summary>
    public override void Buy(string productId, string serverId, string throughCargo) {
        AmazonLog(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));

        // construct receipt parameter and save 
        Hashtable receiptParam = GetReceiptParamFromThroughCargon(throughCargo);
        receiptParam["through_cargo"] = throughCargo;
        receiptParam["appid"] = AppId;
        receiptParam["appservid"] = serverId;
        receiptParam["product_id"] = productId;
        receiptParam["uid"] = AccountManager.Instance.IxnelixID;
        receiptParam["vcurrency_key"] = "point";
        AddReceiptParam(productId, receiptParam);

        SkuInput skuInput = new SkuInput();
        skuInput.Sku = productId;
        RequestOutput purchaseOutput = IapService.Purchase(skuInput);
        // The request id links the asynchronous OnPurchaseResponse back to this product.
        AddRequestProductId(purchaseOutput.RequestId, productId);
        AmazonLog(purchaseOutput.ToJson());
    }





    #region PayCallbackMethod

    /// <summary>
    /// This is a callback for when a product purchase is complete.
    /// </summary>
    /// <param name="purchaseResponse">The <see cref="com.amazon.device.iap.cpt.PurchaseResponse"/> instance containing the event data.</param>
    private void OnPurchaseResponse(PurchaseResponse purchaseResponse) {
        // When the App Start ,may from Promotion purchase will Go into here
        // Is not the response of build by self
        AmazonLog(string.Format("OnPurchaseResponse {0}", purchaseResponse.ToJson()));
        // Only the SUCCESSFUL status leads to server verification, and any other status broadcasts
        // the fixed error. The request mapping is dropped in both cases.
        PurchaseReceipt purchaseReceipt = purchaseResponse.PurchaseReceipt;
        if (purchaseResponse.Status == "SUCCESSFUL") {
            Hashtable receiptParam = GetReceiptParamByProductId(purchaseReceipt.Sku);
            try {
                string currencyCode = GlobalizationCodeConverter.CountryCodeToCurrencyCode(purchaseResponse.AmazonUserData.Marketplace);
                // Hashtable.Add throws when currency_code is already present, for example on a
                // cached entry from an earlier purchase of the same product. The catch keeps the
                // old value, and the receipt is still sent below.
                receiptParam.Add("currency_code", currencyCode);
                SaveAllReceiptParam();
                AmazonLog(string.Format("attach currency code to receipt parameters -> {0}", currencyCode));
            }
            catch(System.Exception ex) {
                D.error(string.Format("attach currency code failed with exception:{0}", ex.Message != null ? ex.Message : "unkonw"));
            }
            RequestProcessReceipt(purchaseResponse.AmazonUserData.UserId, purchaseResponse.PurchaseReceipt.ReceiptId, receiptParam);
        }
        else {
            TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
            AmazonLog("amazon iap not success: " + purchaseResponse.Status);
        }
        RemoveRequestProductId(purchaseResponse.RequestId);
    }




    private void OnGetPurchaseUpdatesResponse(GetPurchaseUpdatesResponse purchaseUpdatesResponse) {
        AmazonLog(string.Format("OnGetPurchaseUpdatesResponse : {0}", purchaseUpdatesResponse.ToJson()));
        if (purchaseUpdatesResponse.Status == "SUCCESSFUL"){
            List<PurchaseReceipt> purchasedReceipts = purchaseUpdatesResponse.Receipts;
            // Each recovered receipt is verified again with the parameters cached for its SKU, or
            // with the fallback set. currency_code is added only when missing, so an existing
            // value is kept.
            if (purchasedReceipts != null && purchasedReceipts.Count > 0) {
                foreach(PurchaseReceipt r in purchasedReceipts) {
                    Hashtable receiptParam = GetReceiptParamByProductId(r.Sku);
                    if (!receiptParam.ContainsKey("currency_code")) {
                        receiptParam.Add("currency_code", GlobalizationCodeConverter.CountryCodeToCurrencyCode(purchaseUpdatesResponse.AmazonUserData.Marketplace));
                        SaveAllReceiptParam();
                    }
                    RequestProcessReceipt(purchaseUpdatesResponse.AmazonUserData.UserId, r.ReceiptId, receiptParam);
                }
            }
            // When more pages remain, another updates request goes out through the same method,
            // and its response lands back here.
            if (purchaseUpdatesResponse.HasMore == true) {
                GetUnFinishedReceiptFromAmazon();
            }
        }
    }



    private void RequestProcessReceipt(string amazonUserId, string receiptId, Hashtable receiptParams) {
        AmazonLog(string.Format("RequestProcessReceipt : {0} {1} {2}", amazonUserId, receiptId, Utils.Object2Json(receiptParams)));

        // A fresh GameObject hosts each post's coroutine and survives scene loads;
        // HttpPostProcessor destroys it when done.
        GameObject go = new GameObject();
        Object.DontDestroyOnLoad(go);
        HttpPostProcessor postProcessor = go.AddComponent<HttpPostProcessor>();
        // These fields go into the same table that is later passed back as userData, and into the
        // cached entry when one exists. That is how OnProcessReceiptCallback reads receipt_id and
        // product_id back.
        receiptParams["amazon_user_id"] = amazonUserId;
        receiptParams["amazoniap_version"] = "2.0";
        receiptParams["receipt_id"] = receiptId;
        receiptParams["plugion_version"] = PLUGIN_VERSION;

        // receiptParams serves as both the form body and the userData.
        postProcessor.DoPost(ReceiptProcessServerUrl, receiptParams, receiptParams, OnProcessReceiptCallback);
    }

    private void OnProcessReceiptCallback(bool result, Hashtable data, Hashtable userData) {
        AmazonLog(string.Format("OnProcessReceiptCallback {0} {1} {2}", result, data != null ? Utils.Object2Json(data): "null", userData != null? Utils.Object2Json(userData): "null"));
        // result is true whenever the server answered without a transport error. NotifyFulfillment
        // is then sent as FULFILLED before the status is checked, so even a reply rejecting the
        // receipt marks it fulfilled with the store.
        if (result) {
            // call unity3d fulfillment
            string receiptId = userData["receipt_id"].ToString();
            string productId = userData["product_id"].ToString();
            NotifyFulfillmentInput notifyInput = new NotifyFulfillmentInput();
            notifyInput.ReceiptId = receiptId;
            notifyInput.FulfillmentResult = "FULFILLED";
            IapService.NotifyFulfillment(notifyInput);

            // Only status "1" counts as success. A missing reply body (data null, for example from
            // unparseable JSON) or any other status takes the error branch.
            if (data != null && data.ContainsKey("status") && data["status"].ToString() == "1") {
                // Reads the cached table again to build the analytics event and the success
                // payload. Every key in it, including through_cargo and receipt_id, is copied into
                // the JSON sent to the game.
                Hashtable receiptParam = GetReceiptParamByProductId(productId);

                AmazonLog("FUNC_NAME_PAYMENT_PURCHASE_SUCCESS");
                TracePaymentBIEvent(receiptParam);
                Dictionary<string,object> outInfo = new Dictionary<string,object>();
                foreach(string key in receiptParam.Keys) {
                    outInfo.Add(key, receiptParam[key]);
                }
                TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, HSMiniJSON.Json.Serialize(outInfo));
            }
            else {
                // The server's reason is only logged; the game still receives the fixed error
                // payload.
                string failReason = data != null && data.ContainsKey("reason") ? data["reason"].ToString() : "unknow";
                AmazonLog("receipt process failed: " + failReason);
                AmazonLog("FUNC_NAME_PURCHASE_ERROR");
                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
            }
        }
        else {
            // Reached after every retry failed; no fulfillment is sent for this receipt.
            D.error("amazon iap: connect receipt process server failed");
            TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
        }
    }

    #endregion

    #region bi

    /// <summary>
    /// Runs only when the SDK reports itself installed. Any exception, such as a missing key, is
    /// logged and swallowed, so analytics never stops the success broadcast that follows.
    /// </summary>
    private void TracePaymentBIEvent(Hashtable receiptParams) {
        try {
            if (IxnelixSdk.Instance.IsSdkInstalled()) {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                //"amount", iap_product.price_amount 商品价格
                string amount = string.Empty;
                //"currency", iap_product.price_currency_code 商品价格对应的货币类型
                string currency_code = string.Empty;
                // currency_code from the marketplace takes priority; the product-data prefix is
                // used only when it is absent.
                if (receiptParams.Contains("currency_code")) {
                    currency_code = receiptParams["currency_code"].ToString();
                }
                //"iap_product_id", IAP 商品 iap_product_id
                string iap_product_id = receiptParams["product_id"].ToString();
                // "iap_product_name", IAP 商品 name
                string iap_product_name = string.Empty;
                //"transaction_id", google_product.order_id 服务器验证订单时返回的订单ID
                string transaction_id = receiptParams["receipt_id"].ToString();

                // Price and title come only from product data loaded by StartHelper; without it,
                // amount and name stay empty strings.
                Dictionary<string, object> product_info = GetProductData(iap_product_id);
                if (product_info != null) {
                    amount = product_info["price_amount"].ToString();
                    iap_product_name = product_info["title"].ToString();
                    if (string.IsNullOrEmpty(currency_code)) {
                        D.error("cannot find currency code from receipt parameters, use product currency code instead.");
                        currency_code = product_info["price_currency_code"].ToString();
                    }
                }

                dic.Add("amount", amount);
                dic.Add("currency", currency_code);
                dic.Add("iap_product_id", iap_product_id);
                dic.Add("iap_product_name", iap_product_name);
                dic.Add("transaction_id", transaction_id);
                dic.Add("payment_processor", "amazoniap");
                dic.Add("d_currency_received_type", "point");

                AmazonLog(string.Format("TracePaymentBIEvent"));
                IxnelixBi.Instance.TraceEvent("payment", HSMiniJSON.Json.Serialize(dic));
            }
            else {
                D.error(string.Format("TracePaymentBIEvent exception: {0}", "IxnelixSdk.Instance.IsSdkInstalled() == false"));
            }
        }
        catch (System.Exception e) {
            D.error(string.Format("TracePaymentBIEvent exception: {0}", string.IsNullOrEmpty(e.Message) ? "unknow" : e.Message));
        }
    }

    #endregion

    private void OnGetProductDataResponseDelegate(GetProductDataResponse productDataResponse) {
        AmazonLog(string.Format("OnGetProductDataResponseDelegate {0}", productDataResponse.ToJson()));
        if (productDataResponse.Status == "SUCCESSFUL") {

            // Replaced wholesale on each successful response, so products no longer returned
            // disappear.
            _allProductData = new List<Dictionary<string,object>>();
            if (productDataResponse.ProductDataMap != null) {
                foreach(KeyValuePair<string, ProductData> p in productDataResponse.ProductDataMap) {
                    string fullPrice = p.Value.Price;
                    // Example: a price of "$2.50" gives index 1, currency code "$", priceString
                    // "2.50", priceDouble 2.5 and 2500000 micros. If TryParse fails, priceDouble
                    // is 0 and the micros value is 0.
                    int priceIndex = fullPrice.IndexOfAny(NumberCharArray);
                    string currencyCode = fullPrice.Substring(0, priceIndex);
                    string priceString = fullPrice.Substring(priceIndex);
                    double priceDouble = 0;
                    double.TryParse(priceString, out priceDouble);
                    long priceInMicros = (long)(priceDouble * 1000000);
                    var info = new Dictionary<string, object> {
                        {"productId", p.Value.Sku},
                        {"title", p.Value.Title},
                        {"description", p.Value.Description},
                        {"price_currency_code", currencyCode},
                        {"price", fullPrice},
                        {"price_amount", priceString},
                        {"price_amount_micros", priceInMicros }
                    };
                    _allProductData.Add(info);
                }
                string jsonString = HSMiniJSON.Json.Serialize(_allProductData);
                // Initialization success is broadcast only when ProductDataMap is non-null.
                TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS , jsonString);
                AmazonLog("amazon product list: " + jsonString);
            }

            if (productDataResponse.UnavailableSkus != null) {
                foreach (string unavaliableProductId in productDataResponse.UnavailableSkus) {
                    D.error("invalid amazon product id: " + unavaliableProductId);
                }
            }
            // Unfinished purchases are fetched only after product data succeeds, so recovered
            // receipts find prices and titles for analytics.
            GetUnFinishedReceiptFromAmazon();
        }
        else {
            // On failure nothing is broadcast to the game and no purchase updates are requested.
            D.error("get amazon product data failed");
        }
    }

    #region Common

    private void AmazonLog(string logDetail) {
        // Every log goes to Unity's console with the AmazonLog: prefix, including receipt
        // parameters and store user ids.
        Debug.Log("AmazonLog:" + logDetail);
    }
    #endregion

}
