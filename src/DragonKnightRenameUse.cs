/*
 * Item handler whose custom use only opens the dragon knight rename popup, with no parameter and
 * without calling resultHandler.
 */
using UI;
public class DragonKnightRenameUse : ItemBaseUse
{
    public DragonKnightRenameUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public DragonKnightRenameUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        UIManager.inst.OpenPopup("DragonKnight/DragonKnightProfileRenamePopup", null);
    }
}
