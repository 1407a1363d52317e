using UI;

public class DungeonAncientStoreDialog : Dialog
{
	/// <summary>
	/// Whether the magic store is open; the server sends it with the user data at login.
	/// </summary>
	public static bool MagicStoreEnabled = false;
}
