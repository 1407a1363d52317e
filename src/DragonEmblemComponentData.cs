/*
 * Wraps one emblem entry for the list. The constructor looks up the emblem and its item
 * definition, and the slot index tells a bag copy (-1) apart from an equipped one.
 */
using UnityEngine;

public class DragonEmblemComponentData : IComponentData
{
    public DragonEmblemInfo emblemInfo;
    public ItemStaticInfo itemInfo;

    // If slotIndex = -1, it means IN-Bag Emblem
    public int slotIndex;
    public bool isNew;

    public DragonEmblemComponentData(long emblemID, int slotIndex = -1, bool isNew = false)
    {
        emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(emblemID);
        itemInfo = ConfigManager.inst.DB_Items.GetItem(emblemInfo.itemID);
        this.slotIndex = slotIndex;
        this.isNew = isNew;
    }

    public long EmblemID
    {
        get
        {
            return emblemInfo.internalId;
        }
    }

    public long ItemID
    {
        get
        {
            return itemInfo.internalId;
        }
    }

    public long Count
    {
        get
        {
            // Bag copies are the owned count minus those in slots, so 5 owned with 2 equipped
            // gives 3. An equipped entry always counts as 1.
            if (slotIndex < 0) // Emblem in Bag
            {
                long totalCount = ItemBag.Instance.GetItemCount(itemInfo.internalId);
                long embededCount = DragonEmblemManager.Instance.GetEquipedCount(itemInfo.internalId);

                return totalCount - embededCount;
            }
            else
            {
                return 1;
            }
        }
    }

    public bool IsEnhancedOne(DragonEmblemComponentData data)
    {
        // Both ID and slot must match, so the bag stack and an equipped copy of the same emblem
        // are kept apart.
        return data.EmblemID == this.EmblemID && data.slotIndex == this.slotIndex;
    }
}
