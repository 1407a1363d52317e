/// <summary>
/// The player's rename popup: see PlayerProfileEditPopup. An empty name is not sent.
/// </summary>
public class PlayerProfileRenamePopup : PlayerProfileEditPopup
{
	protected override string Action { get { return "Player:changeName"; } }
	protected override string Key { get { return ServerConst.str_name; } }
	protected override string CurrentValue { get { return PlayerData.inst.userData.userName; } }
	protected override string SuccessToast { get { return "toast_player_rename_success"; } }

	public override void OnConfirmBtnClick()
	{
		if (m_Input.value.Trim().Length > 0)
			base.OnConfirmBtnClick();
	}
}
