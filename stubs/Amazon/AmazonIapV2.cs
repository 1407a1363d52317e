// Stand-in for the Amazon IAP v2 Unity plugin (com.amazon.device.iap.cpt). There is no Amazon
// store here: product data requests fail, purchases fail, and there are never purchases to
// recover. Each answer reaches the registered listeners a frame after the request, as from the
// plugin.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);

	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

	public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);

	public abstract class AmazonJsonObject
	{
		public string ToJson()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class SkuInput : AmazonJsonObject
	{
		public string Sku;
	}

	public class SkusInput : AmazonJsonObject
	{
		public List<string> Skus;
	}

	public class ResetInput : AmazonJsonObject
	{
		public bool Reset;
	}

	public class NotifyFulfillmentInput : AmazonJsonObject
	{
		public string ReceiptId;
		public string FulfillmentResult;
	}

	public class RequestOutput : AmazonJsonObject
	{
		public string RequestId;
	}

	public class AmazonUserData : AmazonJsonObject
	{
		public string UserId;
		public string Marketplace;
	}

	public class PurchaseReceipt : AmazonJsonObject
	{
		public string ReceiptId;
		public string Sku;
	}

	public class ProductData : AmazonJsonObject
	{
		public string Sku;
		public string Title;
		public string Description;
		public string Price;
	}

	public class PurchaseResponse : AmazonJsonObject
	{
		public string RequestId;
		public AmazonUserData AmazonUserData;
		public PurchaseReceipt PurchaseReceipt;
		public string Status;
	}

	public class GetPurchaseUpdatesResponse : AmazonJsonObject
	{
		public string RequestId;
		public AmazonUserData AmazonUserData;
		public List<PurchaseReceipt> Receipts;
		public string Status;
		public bool HasMore;
	}

	public class GetProductDataResponse : AmazonJsonObject
	{
		public string RequestId;
		public Dictionary<string, ProductData> ProductDataMap;
		public List<string> UnavailableSkus;
		public string Status;
	}

	public interface IAmazonIapV2
	{
		RequestOutput GetProductData(SkusInput skusInput);

		RequestOutput GetPurchaseUpdates(ResetInput resetInput);

		RequestOutput Purchase(SkuInput skuInput);

		void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);

		void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);

		void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);

		void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
	}

	public class AmazonIapV2Impl : MonoBehaviour, IAmazonIapV2
	{
		static AmazonIapV2Impl _instance;

		readonly Queue<Action> _pending = new Queue<Action>();
		PurchaseResponseDelegate _purchaseListeners;
		GetPurchaseUpdatesResponseDelegate _purchaseUpdatesListeners;
		GetProductDataResponseDelegate _productDataListeners;

		public static IAmazonIapV2 Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("AmazonIapV2Impl");
					UnityEngine.Object.DontDestroyOnLoad(go);
					_instance = go.AddComponent<AmazonIapV2Impl>();
				}
				return _instance;
			}
		}

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			RequestOutput output = NewRequest();
			GetProductDataResponse response = new GetProductDataResponse();
			response.RequestId = output.RequestId;
			response.Status = "FAILED";
			response.UnavailableSkus = new List<string>(skusInput.Skus);
			_pending.Enqueue(delegate
			{
				if (_productDataListeners != null)
					_productDataListeners(response);
			});
			return output;
		}

		public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
		{
			RequestOutput output = NewRequest();
			GetPurchaseUpdatesResponse response = new GetPurchaseUpdatesResponse();
			response.RequestId = output.RequestId;
			// User id and marketplace stay null in this stub, while the plugin's successful
			// purchase updates carry the signed-in Amazon user's.
			response.AmazonUserData = new AmazonUserData();
			response.Receipts = new List<PurchaseReceipt>();
			response.Status = "SUCCESSFUL";
			response.HasMore = false;
			_pending.Enqueue(delegate
			{
				if (_purchaseUpdatesListeners != null)
					_purchaseUpdatesListeners(response);
			});
			return output;
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			RequestOutput output = NewRequest();
			PurchaseResponse response = new PurchaseResponse();
			response.RequestId = output.RequestId;
			response.AmazonUserData = new AmazonUserData();
			response.PurchaseReceipt = new PurchaseReceipt();
			response.PurchaseReceipt.Sku = skuInput.Sku;
			response.Status = "FAILED";
			_pending.Enqueue(delegate
			{
				if (_purchaseListeners != null)
					_purchaseListeners(response);
			});
			return output;
		}

		// No receipt is ever handed out, so there is nothing to fulfill.
		public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
		{
			Debug.Log("[AmazonIapV2] no receipt " + notifyFulfillmentInput.ReceiptId + " to fulfill");
		}

		public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate)
		{
			_purchaseListeners += responseDelegate;
		}

		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate)
		{
			_purchaseUpdatesListeners += responseDelegate;
		}

		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate)
		{
			_productDataListeners += responseDelegate;
		}

		static RequestOutput NewRequest()
		{
			RequestOutput output = new RequestOutput();
			output.RequestId = Guid.NewGuid().ToString();
			return output;
		}

		void Update()
		{
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
			{
				_pending.Dequeue()();
			}
		}
	}
}
