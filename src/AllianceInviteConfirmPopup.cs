using UI;

/// <summary>
/// Asks before inviting the player uid to the alliance.
/// </summary>
public class AllianceInviteConfirmPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public long uid;
	}
}
