/*
 * Relays the server's world_boss_end message as the OnKingdomBossFinish event, through one lazily
 * created shared instance. Initialize subscribes to the port, and Dispose unsubscribes and clears
 * it, so a second Dispose does nothing.
 */
using UI;

public class KingdomBossPayload
{
    public event System.Action OnKingdomBossFinish;

    private static KingdomBossPayload _instance;
    public static KingdomBossPayload Instance
    {
        get {
            if( _instance == null )
            {
                _instance = new KingdomBossPayload();
            }
            return _instance;
        }
    }

    private HubPort port;

    public void Initialize()
    {
        port = MessageHub.inst.GetPortByAction("world_boss_end");
        port.AddEvent(OnFinishHandler);

    }

    private void OnFinishHandler(object result)
    {
        // With no listeners attached, the message is ignored.
        if (OnKingdomBossFinish != null)
        {
            OnKingdomBossFinish.Invoke();
        }
    }

    public void Dispose()
    {
        if (port != null)
        {
            port.RemoveEvent(OnFinishHandler);
            port = null;
        }
    }
}
