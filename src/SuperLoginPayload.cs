/// <summary>
/// The super login reward feature's client state.
/// </summary>
public class SuperLoginPayload
{
	private static SuperLoginPayload _instance;

	public static SuperLoginPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SuperLoginPayload();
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
