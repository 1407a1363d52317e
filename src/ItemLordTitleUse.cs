using UI;

/// <summary>
/// A lord title item: opens the lord title screen, where titles are put on. No item is used here.
/// </summary>
public class ItemLordTitleUse : ItemBaseUse
{
	public ItemLordTitleUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

	public ItemLordTitleUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

	protected override void CustomUse(System.Action<bool, object> resultHandler)
	{
		UIManager.inst.OpenDlg("LordTitle/LordTitleDlg");
	}
}
