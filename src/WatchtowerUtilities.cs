/// <summary>
/// Watchtower helpers.
/// </summary>
public static class WatchtowerUtilities
{
	/// <summary>
	/// Called when the watchtower events (PVP:getWatchTowerEvents) have loaded; their data went to
	/// the database with the reply, so there is nothing more to set up here.
	/// </summary>
	public static void Init()
	{
	}
}
