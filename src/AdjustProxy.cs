/// <summary>
/// The game's wrapper over the Adjust attribution SDK. The events go to the publisher SDK's BI.
/// </summary>
public class AdjustProxy
{
    private const string OPEN_EVENT = "open";

    private static AdjustProxy _instance;

    public static AdjustProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdjustProxy();
            }
            return _instance;
        }
    }

    /// <summary>Reports that the game was opened by a signed-in account.</summary>
    public void SendOpenEvent()
    {
        Ixnelix.IxnelixBi.Instance.TraceEvent(OPEN_EVENT, "adjust");
    }

    /// <summary>Reports the Adjust event with the given event token.</summary>
    public void TraceEvent(string adjustId)
    {
        Ixnelix.IxnelixBi.Instance.TraceEvent(adjustId, "adjust");
    }
}
