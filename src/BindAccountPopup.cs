using Ixnelix;
using UI;

/// <summary>
/// Asks a player whose game is bound to no sign-in account (after a purchase) to bind one: a row
/// for each service the account screen offers binds it through AccountManager, and the popup
/// closes once a binding succeeds. Putting it off keeps it from being shown again this session.
/// </summary>
public class BindAccountPopup : Popup
{
	public ChoiceRows rows;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		AccountManager.Instance.OnBindAccountSuccess += OnCloseBtnPressed;
		rows.Fill(AccountDialog.ShownTypes(), type => type.ToString(), AccountDialog.RowText, AccountManager.Instance.BindAccount);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		AccountManager.Instance.OnBindAccountSuccess -= OnCloseBtnPressed;
	}

	public void OnLaterBtnPressed()
	{
		AccountManager.Instance.DelayShowBind = true;
		OnCloseBtnPressed();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
