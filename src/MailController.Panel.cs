/// <summary>
/// The mailbox screen's side of the mail controller: the screen registers itself when it opens,
/// and switching category hands it that category's list.
/// </summary>
public partial class MailController
{
	/// <summary>The mailbox screen while it is open; it shows the current list.</summary>
	public MailMainDlg mailPanel;

	/// <summary>Makes the category's list the one the mailbox screen shows.</summary>
	public void SetCurrentList(MailCategory category)
	{
		mailPanel.SetMailList(GetMailListOfType(category));
	}
}
