/// <summary>
/// The player's alliance actions.
/// </summary>
public class AllianceManager
{
	private static AllianceManager _instance;

	public static AllianceManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AllianceManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Called by the boot once the game mode is up. The alliance data itself comes with the init
	/// data (DBManager), so there is nothing more to load here.
	/// </summary>
	public void OnGameModeReady()
	{
	}
}
