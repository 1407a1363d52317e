using UI;

public class DungeonAncientStoreDialog : Dialog
{
	/// <summary>
	/// Which store to show: the shop group of its goods and the item they are paid with.
	/// </summary>
	public class Parameter : Dialog.DialogParameter
	{
		public string group;
		public string currency;
	}

	/// <summary>
	/// Whether the magic store is open; the server sends it with the user data at login.
	/// </summary>
	public static bool MagicStoreEnabled = false;
}
