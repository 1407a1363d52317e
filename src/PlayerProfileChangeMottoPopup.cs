/// <summary>
/// The player's motto popup: see PlayerProfileEditPopup.
/// </summary>
public class PlayerProfileChangeMottoPopup : PlayerProfileEditPopup
{
}
