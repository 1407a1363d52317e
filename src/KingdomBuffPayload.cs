/// <summary>
/// The kingdom buff feature's client state.
/// </summary>
public class KingdomBuffPayload
{
	private static KingdomBuffPayload _instance;

	public static KingdomBuffPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new KingdomBuffPayload();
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
