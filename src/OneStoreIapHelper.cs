/*
 * Runs store purchases on Android through a native adapter object and a game payment server. Buy
 * in OneStorePayAndroid hands its parameters to RequestInitTid, which posts them to the server to
 * get a transaction id (tid). OnInitTidCallback passes that tid to RequestPayment, which opens the
 * native payment and records the tid as unconfirmed, in a dictionary mirrored to a JSON file. When
 * the native side reports a payment result or error, RequestOrderConfirm posts every pending tid
 * to the server, and OnOrderConfirmCallback broadcasts success or error to the game for each tid
 * the server answers. RequestInitTid and RequestPayment rely on _productDict, which is filled by
 * the native product query that CommandResponse handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IapResponse;
using IapError;

using Pathfinding.Serialization.JsonFx;
using System.IO;
using UnityEngine;

public class OneStoreIapHelper : MonoBehaviour
{
	/// <summary>
	/// Method names sent with BroadcastMessage to the game's target object; the receiving scripts
	/// must define methods with exactly these names.
	/// </summary>
	public const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
	public const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";
	public const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
	public const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
	/// <summary>
	/// One error payload is broadcast for every init and purchase failure, so the game gets no
	/// details of the actual failure.
	/// </summary>
	public const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";
	
	private const string PLUGIN_VERSION="1.0";

	/// <summary>
	/// The country is fixed to KR for the currency code, the server parameters and the BI event.
	/// </summary>
	private const string KOREA_COUNTRY_CODE = "KR";

	private AndroidJavaClass unityPlayerClass = null;
	private AndroidJavaObject currentActivity = null;
	/// <summary>
	/// Built in Awake, and left null when no current activity is found.
	/// </summary>
	private AndroidJavaObject iapRequestAdapter = null;

	private string ONESTORE_AID = "YOUR_ONESTORE_APP_ID";

	/// <summary>
	/// Products from the last successful product query, keyed by product id; RequestInitTid and
	/// RequestPayment read prices and names from here.
	/// </summary>
	private Dictionary<string, Product> _productDict = new Dictionary<string, Product>();

	private class ProductParams
	{
		public string productId;
		public string throughCargo;
	}

	/// <summary>
	/// Purchases started but not yet confirmed by the server, keyed by tid. The dictionary is
	/// loaded from disk in Awake and rewritten on every add or remove, so pending tids survive an
	/// app restart and go out with the next RequestOrderConfirm.
	/// </summary>
	private Dictionary<string, ProductParams> _unconfirmedRequestedProducts = new Dictionary<string, ProductParams>();

	private string CurrecyCode {
		get {
			// The value is whatever the converter maps KR to; the same value goes to the server
			// and to the BI event.
			return GlobalizationCodeConverter.CountryCodeToCurrencyCode(KOREA_COUNTRY_CODE);
		}
	}

	private Product GetProductData(string productId)
	{
		if (_productDict.ContainsKey (productId)) {
			return _productDict[productId];
		}
		return null;
	}

	void Awake()
	{
		unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

		if (currentActivity != null) {
			// The first argument matches the GameObject name that
			// OneStorePayAndroid.InitOneStoreObjects gives this component's object.
			iapRequestAdapter = new AndroidJavaObject ("com.onestore.iap.unity.RequestAdapter", 
				new object[]{"OneStoreIapHelper", currentActivity, false});
		} else {
			OneStorePayAndroid.OneStoreLog ("Init onestore error!!!");
		}

		// Loading here means tids saved in an earlier session are already present when a later
		// RequestOrderConfirm collects them.
		LoadUnconfirmedRequestedProducts ();
	}

	private string RequestedProductsCacheFilePath {
		get {
			return Path.Combine ( Application.persistentDataPath , "onestore.json");
		}
	}

	/// <summary>
	/// The first entry for a tid is kept; a repeated tid neither overwrites it nor rewrites the
	/// file.
	/// </summary>
	private void AddUnconfirmedRequestedProduct(string tid, ProductParams param)
	{
		if (_unconfirmedRequestedProducts.ContainsKey (tid)) {
			return;
		}
		_unconfirmedRequestedProducts.Add (tid, param);
		SaveUnconfirmedRequestedProducts ();
	}

	private void RemoveUnconfirmedRequestedProduct(string tid)
	{
		if (_unconfirmedRequestedProducts.ContainsKey (tid)) {
			_unconfirmedRequestedProducts.Remove (tid);
			SaveUnconfirmedRequestedProducts ();
		}
	}

	/// <summary>
	/// If the file is missing, or deserializes to null, the empty dictionary stays in place.
	/// </summary>
	private void LoadUnconfirmedRequestedProducts()
	{
		if (File.Exists (RequestedProductsCacheFilePath)) {
			string cacheText = File.ReadAllText (RequestedProductsCacheFilePath);
			OneStorePayAndroid.OneStoreLog (string.Format ("LoadPendingRequestProducts {0}", cacheText));
			Dictionary<string, ProductParams> requestedProductsData = JsonReader.Deserialize<Dictionary<string, ProductParams>> (cacheText);
			if (requestedProductsData != null) {
				_unconfirmedRequestedProducts = requestedProductsData;
			}
		}	
	}

	private void SaveUnconfirmedRequestedProducts()
	{
		// The whole dictionary is serialized each time, so the file always holds the complete
		// current set of pending tids.
		string cacheText = Utils.Object2Json (_unconfirmedRequestedProducts);
		File.WriteAllText (RequestedProductsCacheFilePath, cacheText);
	}

	public void RequestProductInfo()
	{
		// The answer is acted on in CommandResponse when its method is request_product_info.
		iapRequestAdapter.Call ("requestProductInfo", true, ONESTORE_AID);
	}

	public void RequestInitTid(string productId, Hashtable initParams)
	{
		OneStorePayAndroid.OneStoreLog (string.Format ("RequestInitTid, productId {0}", productId));
		// The HTTP helper lives on its own GameObject, kept across scene loads.
		GameObject go = new GameObject ();
		DontDestroyOnLoad (go);
		var httpPostProcessor = go.AddComponent<HttpPostProcessor> ();
		Product product = GetProductData (productId);
		// With no cached product, for example before any successful product query, no server call
		// is made; the native payment is asked for with fixed literal values instead.
		if (product == null) {
			DoFakePaymentReqeust (productId);
			return;
		}

		// These server fields go into the caller's table, and the same table is also passed as
		// userData so OnInitTidCallback can read product_id and through_cargo back from it.
		initParams ["amount"] = product.price;
		initParams ["country_code"] = KOREA_COUNTRY_CODE;
		initParams ["currency_code"] = CurrecyCode;
		initParams ["plugion_version"] = PLUGIN_VERSION;
		httpPostProcessor.DoPost (InitTidUrl, initParams, 
			initParams, OnInitTidCallback);
	}

	private void DoFakePaymentReqeust(string productId)
	{
		iapRequestAdapter.Call ("requestPayment", 
			ONESTORE_AID, productId, "fake_product", "fake_tid", "fake_bpinfo");
	}

	private void OnInitTidCallback(bool result, Hashtable data, Hashtable userData)
	{
		OneStorePayAndroid.OneStoreLog (string.Format ("OnInitTidCallback {0} {1} {2}",
			result, data != null ? Utils.Object2Json(data) : "null", 
			userData != null ? Utils.Object2Json(userData) : "null"));
		// Required values are checked in turn: product_id and through_cargo from the request
		// table, then tid at data.data.tid in the response. The first one missing is logged and
		// the purchase stops.
		if (result) {
			string productId = string.Empty;
			if (userData.ContainsKey("product_id") && userData["product_id"] != null) {
				productId = userData["product_id"].ToString ();
			} else {
				OneStorePayAndroid.OneStoreLog ("InitTidCallback fetch product_id failed");
				return;
			}

			string throughCargo = string.Empty;
			if (userData.ContainsKey("through_cargo") && userData["through_cargo"] != null) {
				throughCargo = userData["through_cargo"].ToString ();
			} else {
				OneStorePayAndroid.OneStoreLog ("InitTidCallback fetch through_cargo failed");
				return;
			}

			Hashtable responseData = null;
			if (data.ContainsKey ("data")) {
				responseData = data ["data"] as Hashtable;
			}
			if (responseData != null) {
				string tid = string.Empty;
				if (responseData.ContainsKey ("tid") && responseData ["tid"] != null) {
					tid = responseData ["tid"].ToString ();
				} else {
					OneStorePayAndroid.OneStoreLog ("InitTidCallback fetch tid failed");
					return;
				}

				// Example: userData {product_id: p1, through_cargo: c1} with response {data: {tid:
				// t1}} leads to RequestPayment(p1, t1, c1).
				RequestPayment (productId, tid, throughCargo);
			} else {
				OneStorePayAndroid.OneStoreLog ("InitTidCallback fetch response_data failed");
				return;
			}
		} else {
			OneStorePayAndroid.OneStoreLog ("InitTidCallback failed");
		}
	}

	public void RequestOrderConfirm()
	{
		// Collects every pending tid; t1 and t2 become "t1|t2" in the tids parameter. With none
		// pending, no request is sent.
		List<string> unconfirmedTids = new List<string> ();
		foreach (var item in _unconfirmedRequestedProducts) {
			unconfirmedTids.Add (item.Key);
		}
		if (unconfirmedTids.Count == 0) {
			OneStorePayAndroid.OneStoreLog (string.Format ("RequestOrderConfirm, unconfirmed tids is 0"));
			return;
		}
		string tids = string.Join ("|", unconfirmedTids.ToArray ());
		OneStorePayAndroid.OneStoreLog (string.Format ("RequestOrderConfirm, tids[{0}]", tids));
		GameObject go = new GameObject();
		DontDestroyOnLoad(go);

		var httpPostProcessor = go.AddComponent<HttpPostProcessor>();
		Hashtable requestParams = new Hashtable();
		requestParams.Add ("tids", tids);
		httpPostProcessor.DoPost (CallbackUrl, requestParams, requestParams, OnOrderConfirmCallback);
	}
		
	private void OnOrderConfirmCallback(bool result, Hashtable data, Hashtable userData)
	{
		OneStorePayAndroid.OneStoreLog (string.Format ("OnOrderConfirmCallback {0} {1} {2}",
			result, data != null ? Utils.Object2Json(data) : "null",
			userData != null ? Utils.Object2Json(userData) : "null"));

		// The server replies with data.tids_ok and data.tids_fail, each a |-joined tid list. A
		// failed HTTP result leaves all tids pending for the next confirm.
		if (result) {
			if (data.ContainsKey ("data")) {
				if (data ["data"] != null) {
					Hashtable responseData = data ["data"] as Hashtable;
					if (responseData.ContainsKey ("tids_ok")) {
						string tidsOK = responseData ["tids_ok"].ToString ();
						string[] tidsOkArr = tidsOK.Split ('|');
						foreach (string tid in tidsOkArr) {
							// Only tids still pending are reported, so a tid listed as ok twice
							// broadcasts success once. The product id and cargo saved in
							// RequestPayment are sent back to the game.
							if (_unconfirmedRequestedProducts.ContainsKey (tid)) {
								ProductParams productInfo = _unconfirmedRequestedProducts [tid];

								Dictionary<string,object> callbackDict = new Dictionary<string,object>();
								callbackDict.Add("product_id", productInfo.productId);
								callbackDict.Add("through_cargo", productInfo.throughCargo);

								OneStorePayAndroid.Instance.TargetGameObject.BroadcastMessage (
									OneStoreIapHelper.FUNC_NAME_PAYMENT_PURCHASE_SUCCESS,
									HSMiniJSON.Json.Serialize(callbackDict));

								// The BI event is traced before removal, while the product data
								// for this tid is still at hand; removal then rewrites the cache
								// file.
								TracePaymentBIEvent (tid, productInfo.productId);
								RemoveUnconfirmedRequestedProduct (tid);

								OneStorePayAndroid.OneStoreLog (string.Format ("Confirmed succuess order {0}", tid));
							}
						}
					}
					if (responseData.ContainsKey ("tids_fail")) {
						string tidsFailed = responseData ["tids_fail"].ToString ();
						string[] tidsFailArr = tidsFailed.Split ('|');
						// Failed tids broadcast the generic error whether or not they are pending;
						// removing a tid that is not pending changes nothing.
						foreach (string tid in tidsFailArr) {
							OneStorePayAndroid.Instance.TargetGameObject.BroadcastMessage (
								OneStoreIapHelper.FUNC_NAME_PURCHASE_ERROR, 
								OneStoreIapHelper.ERROR_MESSAGE);
							RemoveUnconfirmedRequestedProduct (tid);
							OneStorePayAndroid.OneStoreLog (string.Format ("Confirmed failed order {0}", tid));
						}
					}
				}
			}
		} else {
			OneStorePayAndroid.OneStoreLog ("OnOrderConfirmCallback failed");
		}
	}

	private string InitTidUrl {
		get {
			string url = string.Empty;
			// A configured PaymentUrl takes priority. Otherwise the SDK environment "sandbox"
			// selects the sandbox host and any other value selects the production host.
			if (!string.IsNullOrEmpty (PaymentManager.Instance.PaymentUrl))
			{
				url = PaymentManager.Instance.PaymentUrl + "/payment/onestore_init_tid/";
				return url;
			}
			if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox") {
				url = "https://payment-sandbox.gamevendor.example/payment/onestore_init_tid/";
			} else {
				url = "https://payment.gamevendor.example/payment/onestore_init_tid/";
			}
			return url;
		}
	}
	/// <summary>
	/// Host selection works as in InitTidUrl, with the callback path appended.
	/// </summary>
	private string CallbackUrl {
		get {
			string url = string.Empty;
			if (!string.IsNullOrEmpty (PaymentManager.Instance.PaymentUrl))
			{
				url = PaymentManager.Instance.PaymentUrl + "/callback/onestore/";
				return url;
			}
			if (Ixnelix.IxnelixSdk.Instance.Environment == "sandbox") {
				return "https://payment-sandbox.gamevendor.example/callback/onestore/";
			} else {
				return "https://payment.gamevendor.example/callback/onestore/";
			}
		}
	}

	public void CommandResponse(string response)
	{
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");
		OneStorePayAndroid.OneStoreLog ("[UNITY] CommandResponse >>> " + response);
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		Response res = JsonReader.Deserialize<Response>(response);
		OneStorePayAndroid.OneStoreLog (">>> " + res.ToString());
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		// Only product info responses are acted on; other methods are logged and dropped.
		switch(res.method)
		{
			case "request_product_info":
				HandleProductList (res.result);
				break;
		}
	}

	void HandleProductList(Result result)
	{
		OneStorePayAndroid.OneStoreLog (string.Format("HandleProductList: {0}", result.ToString()));
		string resultCode = result.code;	// response code

		// 0000 is the success code. Any other code broadcasts the generic init error and stores
		// the store's message on OneStorePayAndroid.
		if(resultCode.Equals("0000"))
		{
			List<Product> productList = result.product;

			List<Dictionary<string,object>> dictList = new List<Dictionary<string, object>>();
			// The cache is rebuilt from scratch, so products missing from this response drop out;
			// a repeated id within one response makes Dictionary.Add throw.
			_productDict.Clear ();

			foreach (Product item in productList)
			{
				double doublePrice = item.price;
				// Micros are the price times one million, so 5500.0 gives 5500000000. The display
				// strings truncate to int, so 5500.0 shows as ₩5,500 under comma grouping.
				long longPrice = (long)(doublePrice * 1000000f);

				//productId, title, description
				//price_currency_code, price, price_amount, price_amount_micros
				Dictionary<string,object> dict = new Dictionary<string,object>(){
					{"productId", item.id},
					{"title", item.name},
					{"description", item.name},
					{"price_currency_code", "₩"},
					{"price", string.Format("₩{0:N0}", (int)doublePrice)},
					{"price_amount", string.Format("{0:N0}", (int)doublePrice)},
					{"price_amount_micros", longPrice},
				};

				dictList.Add (dict);
				_productDict.Add (item.id, item);
			}

			string jsonString = HSMiniJSON.Json.Serialize (dictList);

			OneStorePayAndroid.Instance.TargetGameObject.BroadcastMessage (
				OneStoreIapHelper.FUNC_PAYMENT_INITIALIZE_SUCCESS,
				jsonString);
			OneStorePayAndroid.OneStoreLog ("onestore product list: " + jsonString);
		}
		else
		{
			OneStorePayAndroid.Instance.TargetGameObject.BroadcastMessage (
				OneStoreIapHelper.FUNC_PAYMENT_INITIALIZE_ERROR,
				OneStoreIapHelper.ERROR_MESSAGE);
			OneStorePayAndroid.OneStoreLog("get onestore product data failed error " + resultCode);
			OneStorePayAndroid.Instance.NoProductListErrorMessage = result.message;
		}
	}

	public void CommandError(string message)
	{
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");
		OneStorePayAndroid.OneStoreLog ("[UNITY] CommandError >>> " + message);
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		// Errors from native commands are only logged.
		Error err = JsonReader.Deserialize<Error>(message);
		OneStorePayAndroid.OneStoreLog (">>> " + err.ToString());
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");
	}

	/// <summary>
	/// The cached product supplies the name; without it no payment starts and the tid is not
	/// recorded.
	/// </summary>
	public void RequestPayment(string productId, string tid, string throughCargo)
	{
		Product product = GetProductData (productId);
		if (product == null) {
			OneStorePayAndroid.OneStoreLog ("not install onestore app. Cant get product data.");
			return;
		}
		iapRequestAdapter.Call ("requestPayment", 
			ONESTORE_AID,
			productId,
			product.name,
			tid,
			throughCargo);
		OneStorePayAndroid.OneStoreLog(string.Format("RequestPayment: appId[{0}], productId[{1}], productName[{2}], tid[{3}], bpInfo[{4}]",
			ONESTORE_AID,
			productId,
			product.name,
			tid,
			throughCargo));

		// Recording the tid here lets PaymentResponse or PaymentError resolve it later through
		// RequestOrderConfirm.
		ProductParams param = new ProductParams ();
		param.productId = productId;
		param.throughCargo = throughCargo;
		AddUnconfirmedRequestedProduct (tid, param);
	}

	public void PaymentResponse(string response)
	{
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");
		OneStorePayAndroid.OneStoreLog ("[UNITY] PaymentResponse >>> " + response);
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		Response res = JsonReader.Deserialize<Response>(response);
		OneStorePayAndroid.OneStoreLog (">>> " + res.ToString());
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		// Only purchase responses are logged in detail. Confirmation below runs for every response
		// whatever its method, and the server decides which tids succeeded.
		switch(res.method)
		{
			case "purchase":
				HandlePaymentResult (res.result);
				break;
		}

		RequestOrderConfirm();
	}

	void HandlePaymentResult(Result result)
	{
		OneStorePayAndroid.OneStoreLog (string.Format("HandlePaymentResult: {0}", result.ToString ()));
	}

	public void PaymentError(string message)
	{
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");
		OneStorePayAndroid.OneStoreLog ("[UNITY] PaymentError >>> " + message);
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		Error err = JsonReader.Deserialize<Error>(message);
		OneStorePayAndroid.OneStoreLog (">>> " + err.ToString());
		OneStorePayAndroid.OneStoreLog ("--------------------------------------------------------");

		// Errors also trigger a confirm, so a pending tid is settled by the server instead of
		// being dropped here.
		RequestOrderConfirm();
	}

	/// <summary>
	/// Sends a payment event with amount, currency and ids when the SDK reports that it is
	/// installed. Any exception thrown inside is caught and logged, so tracing cannot stop the
	/// confirm loop that calls it.
	/// </summary>
	private void TracePaymentBIEvent(string tid, string productId)
	{
		try {
			if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled()) {
				Dictionary<string, object> attributes = new Dictionary<string, object>();
				Product product = GetProductData (productId);
				if (product == null) {
					OneStorePayAndroid.OneStoreLog ("not install onestore app. Cant get product data.");
					return;
				}
				// The amount is the cached store price turned into a string.
				attributes.Add("amount", product.price.ToString());
				attributes.Add("currency", CurrecyCode);
				attributes.Add("iap_product_id", productId);
				attributes.Add("iap_product_name", product.name);
				attributes.Add("transaction_id", tid);
				attributes.Add("payment_processor", "onestoreiap");
				attributes.Add("d_currency_received_type", "point");

				OneStorePayAndroid.OneStoreLog(string.Format("TracePaymentBIEvent"));
				Ixnelix.IxnelixBi.Instance.TraceEvent("payment", HSMiniJSON.Json.Serialize(attributes));
			} else {
				OneStorePayAndroid.OneStoreLog(string.Format("TracePaymentBIEvent exception: {0}",
					"IxnelixSdk.Instance.IsSdkInstalled() == false"));
			}
		} catch (Exception exception) {
			OneStorePayAndroid.OneStoreLog(string.Format("TracePaymentBIEvent exception: {0}",
				string.IsNullOrEmpty(exception.Message) ? "unknow" : exception.Message));
		}
	}
}
