/// <summary>
/// The custom lottery feature's client state.
/// </summary>
public class LotteryDiyPayload
{
	private static LotteryDiyPayload _instance;

	public static LotteryDiyPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LotteryDiyPayload();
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
