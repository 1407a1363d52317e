/// <summary>
/// The player's rename popup: see PlayerProfileEditPopup.
/// </summary>
public class PlayerProfileRenamePopup : PlayerProfileEditPopup
{
}
