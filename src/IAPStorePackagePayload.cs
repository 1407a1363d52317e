/*
 * Keeps one shared list of purchasable bundles, refreshed from the server's Player:getIapPackage
 * reply, and drives the purchase flow. Initialize loads the list and subscribes to four payment
 * pushes. Decode rebuilds the list and fires OnPackageDataChanged. BuyProduct has the server
 * validate and create an order, starts the platform purchase and arms a timeout. Whichever comes
 * first (the success push, a failure callback or the timeout) closes the purchase and runs the
 * caller's finish action once. Dispose removes the push handlers and drops all subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class IAPStorePackagePayload
{
	/// <summary>
	/// Created lazily by Instance on first access and shared by every caller afterwards.
	/// </summary>
	private static IAPStorePackagePayload m_Instance;

	/// <summary>
	/// Holds only packages that decoded with price info, sorted by ascending group priority, and is
	/// rebuilt from scratch by each Decode.
	/// </summary>
	private List<IAPStorePackage> m_Packages = new List<IAPStorePackage>();
	/// <summary>
	/// The pending purchase timeout; at most one runs, because every start first stops the previous
	/// one through StopCoroutine.
	/// </summary>
	private Coroutine m_Coroutine;

	public event System.Action<object> OnPurchaseSucceed;
	public event System.Action OnPackageDataChanged;
	
	/// <summary>
	/// Single slot for the caller's finish action: a new purchase overwrites it, and
	/// PublishPurchaseFinished clears it after one call so it never fires twice.
	/// </summary>
	private System.Action OnPurchaseFinished;

	private long _policy;
	/// <summary>
	/// Defaults to "1" and is reset to it whenever a reply lacks show_btn.
	/// </summary>
	private string _showBtn = "1";
	private string _topSeven = string.Empty;
	private long _top7PaymentLevel;
	private IAPStorePackage _recommendedPackage;

	public long Policy{ get { return _policy;}}
	public string TopSeven{ get { return _topSeven;}}
	public long Top7PaymentLevel{ get { return _top7PaymentLevel;}}
	
	public IAPStorePackage RecommendedPackage
	{
		get { return _recommendedPackage; }
		set { _recommendedPackage = value; }
	}
	
	public static IAPStorePackagePayload Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new IAPStorePackagePayload();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// The first load goes through SendLoader, while every later refresh uses SendRequest.
	/// </summary>
	public void Initialize()
	{
		RequestServerData(null, true);

		MessageHub.inst.GetPortByAction("payment_success").AddEvent(OnPushPaymentSuccess);

		MessageHub.inst.GetPortByAction("anniversary_package").AddEvent(OnPushPaymentSuccess);
		
		MessageHub.inst.GetPortByAction("merlin_pay_success").AddEvent(OnPushPaymentSuccess);
		
		MessageHub.inst.GetPortByAction("dragon_phantom_pay_success").AddEvent(OnPushPaymentSuccess);
	}

	/// <summary>
	/// Must remove the same four actions Initialize registered, or the handler keeps firing and
	/// refreshing after disposal.
	/// </summary>
	public void Dispose()
	{
		MessageHub.inst.GetPortByAction("payment_success").RemoveEvent(OnPushPaymentSuccess);
		MessageHub.inst.GetPortByAction("anniversary_package").RemoveEvent(OnPushPaymentSuccess);
		MessageHub.inst.GetPortByAction("merlin_pay_success").RemoveEvent(OnPushPaymentSuccess);
		MessageHub.inst.GetPortByAction("dragon_phantom_pay_success").RemoveEvent(OnPushPaymentSuccess);


		OnPurchaseSucceed = null;
		OnPackageDataChanged = null;
		_recommendedPackage = null;
	}

	/// <summary>
	/// Shared handler for all four payment pushes: notifies subscribers first, then refreshes the
	/// list and, once the reply arrives, publishes finish, hides the blocker and cancels the
	/// timeout.
	/// </summary>
	void OnPushPaymentSuccess(object result)
	{
		// Fire the event to subscribers
		if (OnPurchaseSucceed != null)
			OnPurchaseSucceed(result);
		
		RequestServerData((a, b) =>
		{
			PublishPurchaseFinished();
			UIManager.inst.HideManualBlocker();
			
			StopCoroutine();
		}
		);
	}

	public void Decode(object orgData)
	{
		// Cleared before the type check, so a reply that is not a Hashtable leaves the store with
		// no packages.
		m_Packages.Clear();

		var data = orgData as Hashtable;
		if (data == null)
			return;

		if (data.Contains("show_btn"))
		{
			_showBtn = data["show_btn"].ToString();
		}
		else
		{
			_showBtn = "1";
		}

		DatabaseTools.UpdateData(data, "iap_policy", ref _policy);
		
		ArrayList list = null;
		if (data.Contains("content"))
		{
			list = data["content"] as ArrayList;
		}

		if (list == null)
			return;

		for (int i = 0; i < list.Count; ++i)
		{
			var orgPackageData = list[i] as Hashtable;
			var iapStorePackage = new IAPStorePackage();
			iapStorePackage.Decode(orgPackageData);

			// Packages without price info are dropped here and never reach any getter.
			if (iapStorePackage.priceInfo != null)
			{
				m_Packages.Add(iapStorePackage);
			}
		}

		m_Packages.Sort(IAPPackageCompare);

		//幸运礼包
		if (data.Contains("lucky"))
		{
			MarksmanPayload.Instance.Decode(data["lucky"] as Hashtable);
		}

		// top7 and top7_level keep their previous values when missing from the reply, unlike
		// show_btn, which falls back to its default.
		if (data.Contains("top7"))
		{
			_topSeven = data["top7"].ToString();
		}

		if (data.ContainsKey("top7_level"))
		{
			_top7PaymentLevel = Utils.TryParseLong(data, "top7_level");
		}
		
		if (OnPackageDataChanged != null)
		{
			OnPackageDataChanged();
		}
	}

	public void PushPackageDataChanged()
	{
		if (OnPackageDataChanged!=null)
		{
			OnPackageDataChanged();
		}
	}

	/// <summary>
	/// Orders by CalculatePriority descending; on a tie, group type 5 sorts by price ascending and
	/// every other type by paymentLevel descending. Example: two type 5 packages with equal
	/// priority and prices 4.99 and 9.99 give Sign(-5) = -1, so the cheaper one comes first.
	/// </summary>
	private static int PackageRecommondCompare(IAPStorePackage x, IAPStorePackage y)
	{
		if (x.CalculatePriority(x.group.type) == y.CalculatePriority(y.group.type))
		{
			if (x.group.type == 5)
			{
				return Math.Sign(x.priceInfo.price - y.priceInfo.price);
			}	

			return Math.Sign(y.paymentLevel - x.paymentLevel);
		}

		return Math.Sign(y.CalculatePriority(y.group.type) - x.CalculatePriority(x.group.type));
	}
	
	/// <summary>
	/// Ascending group priority; Math.Sign keeps the result within -1..1 whatever the size of the
	/// difference.
	/// </summary>
	private static int IAPPackageCompare(IAPStorePackage x, IAPStorePackage y)
	{
		return Math.Sign(x.group.priority - y.group.priority);
	}

	/// <summary>
	/// Uses the same CanPurchase filter as GetAvailablePackages, but returns the packages in
	/// recommendation order instead of group priority order.
	/// </summary>
	public List<IAPStorePackage> GetRecommondedPackages()
	{
		List<IAPStorePackage> result = new List<IAPStorePackage>();

		for (int i = 0; i < m_Packages.Count; ++i)
		{
			if(m_Packages[i].CanPurchase)
				result.Add(m_Packages[i]);
		}

		result.Sort(PackageRecommondCompare);

		return result;
	}

	public List<IAPStorePackage> GetAvailablePackages()
	{
		List<IAPStorePackage> result = new List<IAPStorePackage>();

		for (int i = 0; i < m_Packages.Count; ++i)
		{
			if (m_Packages[i].CanPurchase)
				result.Add(m_Packages[i]);
		}

		return result;
	}

	/// <summary>
	/// Only purchasable packages match; returns the first match in group priority order, or null.
	/// </summary>
	public IAPStorePackage GetAvailablePackage(string productId)
	{
		for (int i = 0; i < m_Packages.Count; ++i)
		{
			if (m_Packages[i].CanPurchase && m_Packages[i].package.productId == productId)
				return m_Packages[i];
		}

		return null;
	}
	
	/// <summary>
	/// Matches by package id whether or not the package can currently be purchased.
	/// </summary>
	public IAPStorePackage GetIAPStorePackage(string packageId) {
		for (int i = 0; i<m_Packages.Count; ++i) {
			if (m_Packages[i].id == packageId) {
				return m_Packages[i];
			}
		}

		return null;
	}
	
	public IAPStorePackage GetFirstAvailablePackage()
	{
		for (int i = 0; i < m_Packages.Count; ++i)
		{
			if (m_Packages[i].CanPurchase)
				return m_Packages[i];
		}

		return null;
	}

	public string GetShowBtnState()
	{
		return _showBtn;
	}

	/// <summary>
	/// The server validates and creates an order; a can_buy other than 1 shows the sold-out toast
	/// and refreshes. In the editor the platform purchase is skipped and a refresh publishes
	/// finish. Otherwise the blocker goes up and a timeout of PurchaseLockTime seconds is armed,
	/// which refreshes and closes the purchase if neither the success push nor a failure callback
	/// has done so first.
	/// </summary>
	public void BuyProduct(string productId, string packageId, string groupId, Action finish = null)
	{
		OnPurchaseFinished = finish;

		Hashtable requestData = new Hashtable();
		requestData["package_id"] = packageId;
		requestData["group_id"] = groupId;
		MessageHub.inst.GetPortByAction("player:validateAndCreateOrder").SendRequest(requestData, (bool ret, object data) =>
		{
			if (ret)
			{
				var obj = data as Hashtable;
				long canBuy = 0;
				DB.DatabaseTools.UpdateData(obj, "can_buy", ref canBuy);
				if (canBuy == 1)
				{
					string orderId = string.Empty;
					DB.DatabaseTools.UpdateData(obj, "order_id", ref orderId);

					if (Application.isEditor)
					{
						RequestServerData((a, b) => { PublishPurchaseFinished(); });
					}
					else
					{
						UIManager.inst.ShowManualBlocker();
						PaymentManager.Instance.BuyProduct(productId, packageId, groupId, orderId, OnPurchaseCallback);

						// Cancels any earlier timeout before arming the new one, so two timers
						// cannot both publish finish.
						StopCoroutine();
						m_Coroutine = Utils.ExecuteInSecs(PaymentManager.Instance.PurchaseLockTime, () =>
						{
							RequestServerData((a, b) =>
							{
								PublishPurchaseFinished();
								UIManager.inst.HideManualBlocker();
								StopCoroutine();
							});
						});
					}
				}
				else
				{
					UIManager.inst.toast.Show(Utils.XLAT("iap_package_1_year_celebration_sold_out_notice"), null);
					RequestServerData((a, b) => { PublishPurchaseFinished(); });
				}
			}
		});
	}

	/// <summary>
	/// Like BuyProduct but with no server order step, and its timeout publishes finish without
	/// refreshing the package list.
	/// </summary>
	public void BuySpecialProduct(long iapId, string productId, string packageName, string groupName, Action finish = null)
	{
		OnPurchaseFinished = finish;

		if (Application.isEditor)
		{
			PublishPurchaseFinished();
		}
		else
		{
			UIManager.inst.ShowManualBlocker();
			PaymentManager.Instance.BuyIapProduct(productId, iapId.ToString(), packageName, groupName, OnPurchaseCallback);
			StopCoroutine();
			
			m_Coroutine = Utils.ExecuteInSecs(PaymentManager.Instance.PurchaseLockTime, () =>
			{
				PublishPurchaseFinished();
				UIManager.inst.HideManualBlocker();
				StopCoroutine();
			});
		}
	}

	void PublishPurchaseFinished()
	{
		if (OnPurchaseFinished != null)
		{
			OnPurchaseFinished();
			OnPurchaseFinished = null;
		}
	}

	/// <summary>
	/// Success is left to the payment push handled by OnPushPaymentSuccess; only a failure closes
	/// the purchase here.
	/// </summary>
	void OnPurchaseCallback(bool success)
	{
		if (!success)
		{
			PublishPurchaseFinished();
			UIManager.inst.HideManualBlocker();
			StopCoroutine();
		}
	}

	void StopCoroutine()
	{
		if (m_Coroutine != null)
		{
			Utils.StopCoroutine(m_Coroutine);
			m_Coroutine = null;
		}
	}

	/// <summary>
	/// loader chooses SendLoader over SendRequest. Both paths decode only on success, but they call
	/// TriggerBuy and the callback either way, passing on the raw result.
	/// </summary>
	void RequestServerData(System.Action<bool, object> callback, bool loader = false)
	{
		if (loader)
		{
			MessageHub.inst.GetPortByAction("Player:getIapPackage").SendLoader(null, (bool ret, object data) =>
			{
				if (ret)
				{
					Decode(data);
				}

				PaymentManager.Instance.TriggerBuy();

				if (callback != null)
				{
					callback(ret, data);
				}
			});
		}
		else
		{
			MessageHub.inst.GetPortByAction("Player:getIapPackage").SendRequest(null, (bool ret, object data) =>
			{
				if (ret)
				{
					Decode(data);
				}

				PaymentManager.Instance.TriggerBuy();

				if (callback != null)
				{
					callback(ret, data);
				}
			});
		}
	}
}
