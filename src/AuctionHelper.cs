/// <summary>
/// The auction feature's client state.
/// </summary>
public class AuctionHelper
{
	private static AuctionHelper _instance;

	public static AuctionHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AuctionHelper();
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
