using UI;

/// <summary>
/// The king's title management of kingdom kingdomId; needNominateUserId, when not 0, is the player
/// the king came to give a title to.
/// </summary>
public class KingdomTitleDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public long kingdomId;
		public long needNominateUserId;
	}
}
