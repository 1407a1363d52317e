/*
 * Item handler whose custom use only opens the dragon rename popup, passing no parameter and
 * ignoring resultHandler.
 */
using UI;

public class DragonRenameUse : ItemBaseUse
{
    public DragonRenameUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public DragonRenameUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        UIManager.inst.OpenPopup("Dragon/DragonRenamePopup", null);
    }
}
