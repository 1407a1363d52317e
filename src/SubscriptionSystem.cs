using System.Collections;

/// <summary>
/// The daily-package subscription: whether the server has it open for this player.
/// </summary>
public class SubscriptionSystem
{
    private static SubscriptionSystem _instance;

    private bool _openSubscribe;
    private long _startTime;
    private long _expireTime;
    private string _productId = string.Empty;

    /// <summary>Raised when fresh subscribe info shows the subscription active where it was not before.</summary>
    public event System.Action subscriptionSuccessEvent;

    public static SubscriptionSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SubscriptionSystem();
            }
            return _instance;
        }
    }

    public bool OpenSubscribe
    {
        get { return _openSubscribe; }
    }

    /// <summary>The store product that subscribes, as the server names it.</summary>
    public string ProductId
    {
        get { return _productId; }
    }

    public long ExpireTime
    {
        get { return _expireTime; }
    }

    /// <summary>The player has subscribed at some time: the server gave a start time.</summary>
    public bool HasStarted()
    {
        return _startTime > 0;
    }

    /// <summary>The subscription runs now: its expiry is still ahead on the server clock.</summary>
    public bool IsActive()
    {
        return _expireTime > NetServerTime.inst.ServerTimestamp;
    }

    /// <summary>Loads the subscription state in the background, without blocking the screen.</summary>
    public void RequestSubscribeDataNonBlock()
    {
        RequestManager.inst.SendLoader("Player:getSubscribeInfo", null, (bool ret, object data) =>
        {
            Hashtable ht = data as Hashtable;
            if (ret && ht != null)
            {
                DB.DatabaseTools.UpdateData(ht, "open_subscribe", ref _openSubscribe);
                DB.DatabaseTools.UpdateData(ht, "product_id", ref _productId);
                bool wasActive = HasStarted() && IsActive();
                DB.DatabaseTools.UpdateData(ht, "start_time", ref _startTime);
                DB.DatabaseTools.UpdateData(ht, "expire_time", ref _expireTime);
                if (!wasActive && HasStarted() && IsActive() && subscriptionSuccessEvent != null)
                {
                    subscriptionSuccessEvent();
                }
            }
        }, true, false);
    }
}
