/// <summary>
/// The chapel feature's client state.
/// </summary>
public class ChapelPayload
{
	private static ChapelPayload _instance;

	public static ChapelPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ChapelPayload();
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
