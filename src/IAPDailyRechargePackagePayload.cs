/*
 * Central state for the daily offer, shared by the HUD and the popup through a lazily created
 * singleton. It fetches the pack list and today's purchase status from the server, sorts packs by
 * type and starts store purchases. A purchase ends by one of three paths: a payment push while
 * BuyThroughDailyPackage is set, a failed store callback, or a one-minute timeout. Each path
 * refetches the status and then runs the caller's finish callback at most once. Listeners learn of
 * new pack data through onPackageDataReady and of a confirmed purchase through onPackagePurchased.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class IAPDailyRechargePackagePayload
{
    /// <summary>
    /// Raised after Decode fills and sorts the pack list; the popup rebuilds its view on it.
    /// </summary>
    public event Action onPackageDataReady;
    /// <summary>
    /// Raised only when the refreshed status lists the cached package as bought, or right away in
    /// the editor; the popup plays the reward animation on it.
    /// </summary>
    public event Action onPackagePurchased;

    private static IAPDailyRechargePackagePayload m_Instance;

    /// <summary>
    /// Kept sorted by type after each Decode, so a position matches a type-ordered UI slot.
    /// </summary>
    List<IAPDailyRechargePackage> m_DailyPackages = new List<IAPDailyRechargePackage>();

    IAPDialyRechargePackageState m_purchasedPackageState;
    /// <summary>
    /// Set by the popup before buying, and checked against the bought list once the payment push
    /// arrives.
    /// </summary>
    private IAPDailyRechargePackage m_cachedPurchasedPackage;
    /// <summary>
    /// Server timestamp at which the current pack data lapses; zero until a response carries
    /// expires.
    /// </summary>
    long m_expires;
    bool m_hasRequested;
    /// <summary>
    /// Set before a purchase so that only payment pushes started from this offer trigger a status
    /// refresh; the first such push clears it.
    /// </summary>
    bool m_buyThroughDailyPackage;

    /// <summary>
    /// One-minute fallback timer started by BuyProduct; it is cancelled on store failure, on the
    /// payment push or when it fires.
    /// </summary>
    Coroutine m_Coroutine;
    /// <summary>
    /// Finish callback for the current purchase, run and cleared by PublishPurchaseFinished; a new
    /// BuyProduct replaces it.
    /// </summary>
    Action OnPurchaseFinished;

    /// <summary>
    /// Popup ids the popup inspects when it opens the subscribe screen.
    /// </summary>
    public List<int> popupIDs = new List<int>();

    public static IAPDailyRechargePackagePayload Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new IAPDailyRechargePackagePayload();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Starts switched off, so the HUD stays hidden until a status response without a ret key
    /// arrives.
    /// </summary>
    bool m_isSwitchOff = true;

    public bool IsSwitchOff
    {
        get { return m_isSwitchOff; }
    }

    public long Expire
    {
        get { return m_expires; }
    }

    public bool HasRequested
    {
        get { return m_hasRequested; }
        set { m_hasRequested = value; }
    }

    public bool BuyThroughDailyPackage
    {
        get { return m_buyThroughDailyPackage; }
        set {  m_buyThroughDailyPackage = value; }
    }

    public IAPDialyRechargePackageState PurchasedPackageState
    {
        get { return m_purchasedPackageState; }
    }

    public IAPDailyRechargePackage CachedPurchasedPackage
    {
        get { return m_cachedPurchasedPackage; }
        set { m_cachedPurchasedPackage = value; }
    }

    /// <summary>
    /// Fetches today's status with the loader and starts listening for payment pushes; Dispose
    /// removes that listener, so the two calls go in pairs.
    /// </summary>
    public void Initialize()
    {
        RequestPurchaseState(null, true);
        MessageHub.inst.GetPortByAction("payment_success").AddEvent(OnPushPaymentSuccess);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("payment_success").RemoveEvent(OnPushPaymentSuccess);
    }

    void OnPushPaymentSuccess(object result)
    {
        // Pushes from purchases not started here are ignored.
        if (m_buyThroughDailyPackage == true)
        {
            m_buyThroughDailyPackage = false;
            /// make sure the server has received the purchased info from payment server
            RequestPurchaseState(
                (a, b) =>
                {
                    PublishPurchaseFinished();

                    // onPackagePurchased fires only when the refreshed status confirms the cached
                    // package, so a push for another item plays no reward animation.
                    if (IsActuallyBought(m_cachedPurchasedPackage))
                    {
                        if (onPackagePurchased != null)
                        {
                            onPackagePurchased();
                        }
                    }
                },
                         true);
            UIManager.inst.HideManualBlocker();
            StopCoroutine();
        }
    }

    /// <summary>
    /// Each bought entry is turned to text and parsed as a long before it is matched with
    /// internalID, so ids sent as numbers and ids sent as strings both match. Returns false on any
    /// null input.
    /// </summary>
    bool IsActuallyBought(IAPDailyRechargePackage package)
    {
        bool ret = false;
        if (package != null && m_purchasedPackageState != null && m_purchasedPackageState.bought != null)
        {
            for (int i = 0; i < m_purchasedPackageState.bought.Count; ++i)
            {
                long id = 0;
                DB.DatabaseTools.UpdateData(m_purchasedPackageState.bought[i].ToString(), ref id);
                if (id == package.internalID)
                {
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Runs the stored callback once and then clears it. When the push, the failure path and the
    /// timeout all refresh the status, only the first one finishes the purchase.
    /// </summary>
    void PublishPurchaseFinished()
    {
        if (OnPurchaseFinished != null)
        {
            OnPurchaseFinished();
            OnPurchaseFinished = null;
        }
    }

    /// <summary>
    /// Only failure is handled here; success is handled when the payment push arrives. On failure
    /// the status is refreshed, the blocker hidden and the timeout cancelled.
    /// </summary>
    void OnPurchaseCallback(bool success)
    {
        if (!success)
        {
            RequestPurchaseState(
                (a, b) =>
                {
                    PublishPurchaseFinished();
                },
                false);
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
    /// The list is cleared first, so a missing or malformed response leaves no packs. packages is a
    /// Hashtable whose values are the pack entries; its keys are ignored and the order comes from
    /// the sort. onPackageDataReady is not raised when packages is missing, not a Hashtable or
    /// empty.
    /// </summary>
    public void Decode(object orgData)
    {
        m_DailyPackages.Clear();

        Hashtable ht = orgData as Hashtable;
        if(ht == null)
        {
            return;
        }

        if (ht.Contains("expires"))
        {
            m_expires = Utils.TryParseLong(ht, "expires");
        }

        if(ht.Contains("packages"))
        {
            Hashtable chatets = ht["packages"] as Hashtable;
            if (chatets == null)
            {
                return;
            }

            ArrayList packages = new ArrayList();   
            foreach (string key in chatets.Keys)
            {
                packages.Add(chatets[key]);
            }

            if (packages != null && packages.Count == 0)
            {
                return;
            }

            for (int i = 0; i < packages.Count; ++i)
            {
                IAPDailyRechargePackage package = new IAPDailyRechargePackage();
                Hashtable ha = packages[i] as Hashtable;
                if (ha != null)
                {
                    package.Decode(ha);
                    m_DailyPackages.Add(package);
                }
            }

            // Compare orders by type, so types 2, 0, 1 become 0, 1, 2. List.Sort is not stable, so
            // packs of equal type may swap.
            m_DailyPackages.Sort(Compare);

            if (onPackageDataReady != null)
            {
                onPackageDataReady();
            }
        }
    }

    /// <summary>
    /// A ret key with a null value switches the feature off, a ret key with any other value leaves
    /// the switch as it was, and no ret key switches it on. Only while the feature is on is a fresh
    /// state object decoded from the response, replacing the old one.
    /// </summary>
    public void ParsePurchaseState(object orgData)
    {
        Hashtable ht = orgData as Hashtable;
        if (ht == null)
        {
            return;
        }

        if (ht.ContainsKey("ret"))
        {
            if (ht["ret"] == null)
            {
                m_isSwitchOff = true;
            }
        }
        else
        {
            m_isSwitchOff = false;
        }
        
        if (m_isSwitchOff == false)
        {
            m_purchasedPackageState = null;
            m_purchasedPackageState = new IAPDialyRechargePackageState();
            m_purchasedPackageState.Decode(ht);
        }
    }

    /// <summary>
    /// False when no status has been parsed yet.
    /// </summary>
    public bool AreAllPackagesPurchased()
    {
        bool ret = false;
        if(m_purchasedPackageState != null)
        {
            if(m_purchasedPackageState.all == true)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
        }

        return ret;
    }

    int Compare(IAPDailyRechargePackage x, IAPDailyRechargePackage y)
    {
        // Math.Sign turns the long difference into -1, 0 or 1, which fits the int result of a
        // Comparison without overflow.
        return Math.Sign(x.type - y.type);
    }

    public IAPDailyRechargePackage GetDailyRechargePackage(int internalId)
    {
        for (int index = 0; index < m_DailyPackages.Count; index++)
        {
            if(m_DailyPackages[index].internalID == internalId)
            {
                return m_DailyPackages[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a new list holding the same package objects, so callers can change the list but not
    /// the stored order.
    /// </summary>
    public List<IAPDailyRechargePackage> GetDailyRechargePackages()
    {
        List<IAPDailyRechargePackage> ret = new List<IAPDailyRechargePackage>();

        for (int index = 0; index < m_DailyPackages.Count; index++)
        {
            ret.Add(m_DailyPackages[index]);
        }

        return ret;
    }

    /// <summary>
    /// In the editor the store is skipped: the status is refreshed and onPackagePurchased fires
    /// without a payment. On devices a blocker covers the UI, the store purchase starts, and a
    /// one-minute timer replaces any earlier one. If no push or failure comes first, the timer
    /// refreshes the status, finishes the purchase and removes the blocker.
    /// </summary>
    public void BuyProduct(String productId, String packageId, string groupId, Action finish = null)
    {
        OnPurchaseFinished = finish;

        if (Application.isEditor)
        {
            RequestPurchaseState(
                (a, b) =>
                {
                    PublishPurchaseFinished();
                    if (onPackagePurchased != null)
                    {
                        onPackagePurchased();
                    }
                }, 
                false);
        }
        else
        {
            UIManager.inst.ShowManualBlocker();
            PaymentManager.Instance.BuyProduct(productId, packageId, groupId, string.Empty, OnPurchaseCallback);

            StopCoroutine();
            m_Coroutine = Utils.ExecuteInSecs(1 * 60, () =>
            {
                RequestPurchaseState(
                    (a, b) =>
                    {
                        PublishPurchaseFinished();
                        UIManager.inst.HideManualBlocker();
                        StopCoroutine();
                    },
                    false);
            });
        }
    }

    /// <summary>
    /// Fetches the pack list as a loader or as a plain request. Decode runs only on success and
    /// before the callback, which gets the raw result either way.
    /// </summary>
    public void RequestServerData(Action<bool, object> callback, bool loader = false)
    {
        if (loader)
        {
            MessageHub.inst.GetPortByAction("DailyPackage:getDailyPackages").SendLoader(null, (ret, data) =>
            {
                if (ret)
                {
                    Decode(data);
                }

                if (callback != null)
                {
                    callback(ret, data);
                }
            }, false);
        }
        else
        {
            MessageHub.inst.GetPortByAction("DailyPackage:getDailyPackages").SendRequest(null, (ret, data) =>
            {
                if (ret)
                {
                    Decode(data);
                }

                if (callback != null)
                {
                    callback(ret, data);
                }
            }, true);
        }
    }

    /// <summary>
    /// Follows the same pattern as RequestServerData for today's purchase status, which
    /// ParsePurchaseState reads.
    /// </summary>
    public void RequestPurchaseState(Action<bool, object> callback, bool loader = false)
    {
        if (loader)
        {
            MessageHub.inst.GetPortByAction("DailyPackage:getStatusOfToday").SendLoader(null, (ret, data) =>
            {
                if (ret)
                {
                    ParsePurchaseState(data);
                }

                if (callback != null)
                {
                    callback(ret, data);
                }
                
            }, false);
        }
        else
        {
            MessageHub.inst.GetPortByAction("DailyPackage:getStatusOfToday").SendRequest(null, (ret, data) =>
            {
                if (ret)
                {
                    ParsePurchaseState(data);
                }

                if (callback != null)
                {
                    callback(ret, data);
                }

            }, true);
        }       
    }        
}
