using UI;

/// <summary>
/// The postman item: opens the mail composer; the item goes with the mail that is sent.
/// </summary>
public class ItemPostManUse : ItemBaseUse
{
	public ItemPostManUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

	public ItemPostManUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

	protected override void CustomUse(System.Action<bool, object> resultHandler)
	{
		UIManager.inst.OpenDlg("Mail/MailComposeDlg", null, true, true, true);
	}
}
