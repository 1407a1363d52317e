/*
 * Confirms an invitation. OnOpen reads the uid from the parameter (0 without one) and names that
 * user if cached, and confirming sends the invite through AllianceManager.
 */
using DB;
using UI;

/// <summary>
/// Asks before inviting the player uid to the alliance.
/// </summary>
public class AllianceInviteConfirmPopup : Popup
{
	public UILabel m_Content;

	private long m_Uid;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		m_Uid = param != null ? param.uid : 0;
		UserData user = DBManager.inst.DB_User.Get(m_Uid);
		m_Content.text = Utils.XLAT("alliance_invite_confirm_description", "0", user != null ? user.userName : string.Empty);
	}

	public void OnConfirmClick()
	{
		AllianceManager.Instance.InvitePlayer(m_Uid, (ret, data) =>
		{
			if (ret)
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_invite_sent"));
				// The popup closes only on success; on failure it stays open.
				UIManager.inst.ClosePopup(ID);
			}
		});
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public class Parameter : Popup.PopupParameter
	{
		public long uid;
	}
}
