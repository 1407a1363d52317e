using UI;

/// <summary>
/// The player rename item: opens the rename popup, which uses the item with the new name.
/// </summary>
public class PlayerRenameUse : ItemBaseUse
{
	public PlayerRenameUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

	public PlayerRenameUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

	protected override void CustomUse(System.Action<bool, object> resultHandler)
	{
		UIManager.inst.OpenPopup("PlayerProfile/PlayerRenamePopup", null);
	}
}
