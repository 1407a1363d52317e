/// <summary>
/// The trading hall feature's client state.
/// </summary>
public class TradingHallPayload
{
	private static TradingHallPayload _instance;

	public static TradingHallPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TradingHallPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Called by the boot with the other payloads. The client code shows no server action or push
	/// for this feature, so there is nothing to load or register here.
	/// </summary>
	public void Initialize()
	{
	}
}
