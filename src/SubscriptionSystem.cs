using System.Collections;

/// <summary>
/// The daily-package subscription: whether the server has it open for this player.
/// </summary>
public class SubscriptionSystem
{
    private static SubscriptionSystem _instance;

    private bool _openSubscribe;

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

    /// <summary>Loads the subscription state in the background, without blocking the screen.</summary>
    public void RequestSubscribeDataNonBlock()
    {
        RequestManager.inst.SendLoader("Player:getSubscribeInfo", null, (bool ret, object data) =>
        {
            Hashtable ht = data as Hashtable;
            if (ret && ht != null)
            {
                DB.DatabaseTools.UpdateData(ht, "open_subscribe", ref _openSubscribe);
            }
        }, true, false);
    }
}
