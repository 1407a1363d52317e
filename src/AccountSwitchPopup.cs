using Ixnelix;
using UI;

/// <summary>
/// Switches the game to the account of a sign-in service: a row for each service the account
/// screen shows, naming the account bound on it (the opener refills the bindings first). Tapping a
/// row signs in with that service through AccountManager; a sign-in to another account restarts
/// the game with it.
/// </summary>
public class AccountSwitchPopup : Popup
{
	public ChoiceRows rows;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		rows.Fill(AccountDialog.ShownTypes(), type => type.ToString(), AccountDialog.RowText, AccountManager.Instance.SwitchAccount);
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
