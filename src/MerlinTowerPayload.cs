/// <summary>
/// The Merlin tower feature's client state.
/// </summary>
public class MerlinTowerPayload
{
	private static MerlinTowerPayload _instance;

	public static MerlinTowerPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MerlinTowerPayload();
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
