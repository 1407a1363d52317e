/// <summary>
/// The player's motto popup: see PlayerProfileEditPopup.
/// </summary>
public class PlayerProfileChangeMottoPopup : PlayerProfileEditPopup
{
	/// <summary>
	/// The base sends the trimmed input under "signature" and compares it with CurrentValue first,
	/// so an unchanged motto sends nothing.
	/// </summary>
	protected override string Action { get { return "Player:changeSignature"; } }
	protected override string Key { get { return "signature"; } }
	protected override string CurrentValue { get { return PlayerData.inst.userData.signature; } }
	protected override string SuccessToast { get { return "toast_player_profile_motto_success"; } }
}
