/*
 * Overrides UseItem so gem items respect armory capacity. Items without a gem config are ignored.
 * When the bag is full, non-common gems are blocked with a toast chosen by slot type. Otherwise
 * the same Check-based routing as NormalUse applies, except the quantity popup for non-common gems
 * gets a cap of the bag's remaining space.
 */
using UI;
/// <summary>
/// 用于宝石的使用操作
/// </summary>
public class ItemGemUse : ItemBaseUse
{
    public ItemGemUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public ItemGemUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    public override void UseItem(System.Action<bool, object> resultHandler = null)
    {
        // The gem config supplies slotType and gemType, and both the capacity check and the popup
        // cap need them.
        var conf = ConfigManager.inst.DB_EquipmentGem.GetDataByItemId(Info.internalId);
        if (conf == null)
        {
            return;
        }
        //进行一次防御逻辑处理，绿宝石的数量无限制。
        if (GemManager.Instance.IsGemBagFull(conf.slotType) && conf.gemType != GemConstant.GemType.COMMON)
        {
            // Slot types other than lord and dragon knight return without a toast.
            switch (conf.slotType)
            {
                case GemConstant.SlotType.lord:
                    UIManager.inst.toast.Show(Utils.XLAT("toast_forge_gemstone_armory_full"));
                    break;
                case GemConstant.SlotType.dragon_knight:
                    UIManager.inst.toast.Show(Utils.XLAT("toast_forge_gemstone_dk_armory_full"));
                    break;
            }
            return;
        }

        ItemBaseUse.UseType useType = ItemBaseUse.Check(Info.internalId);
        switch (useType)
        {
            case UseType.DirectlyUse:
                {
                    DirectlyUse(resultHandler);
                }
                break;
            case UseType.BatchUse:
                {
                    if (Count > 1)
                    {
                        ItemUseOrBuyPopup.Parameter param = new ItemUseOrBuyPopup.Parameter();
                        param.item_id = Info.internalId;
                        // Common gems get no cap. For other gems with 5 slots left and 12 held,
                        // maxCount is set to 5.
                        if (conf.gemType != GemConstant.GemType.COMMON)
                        {
                            param.maxCount = GemManager.Instance.GetGemBagLeftCapacity(conf.slotType);
                        }
                        UIManager.inst.OpenPopup("ItemUseOrBuyPopup", param);
                    }
                    else
                    {
                        ItemBag.Instance.UseItem(Info.internalId, 1, null, resultHandler);
                    }
                }
                break;
            // NotUse and Custom reach CustomUse, which this class does not override.
            default:
                {
                    CustomUse(resultHandler);
                }
                break;
        }
    }
}
