/// <summary>
/// The Merlin trials feature's client state.
/// </summary>
public class MerlinTrialsPayload
{
	private static MerlinTrialsPayload _instance;

	public static MerlinTrialsPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MerlinTrialsPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The picture of the Merlin coin, the trials' exchange currency.
	/// </summary>
	public string MerlinCoinImagePath
	{
		get { return "Texture/MerlinTrials/icon_merlin_coin"; }
	}

	/// <summary>
	/// Called by the boot with the other payloads. The client code shows no server action or push
	/// for this feature, so there is nothing to load or register here.
	/// </summary>
	public void Initialize()
	{
	}
}
