using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's gems: putting them into equipment sockets and taking them out through the
/// server, and how much room the gem bag has left. Common gems take no room in the bag.
/// </summary>
public class GemManager
{
    // The shop offer whose item reclaims a socketed gem (see EquipmentGemRemovePopup).
    private const string SHOP_RECLAIM_GEM = "shopitem_gemstone_reclaim";

    private static GemManager _instance;

    public static GemManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GemManager();
            return _instance;
        }
    }

    /// <summary>
    /// Puts the gem into socket slotIndex of the equipment.
    /// </summary>
    public void Embed(DB.GemData gemData, DB.InventoryItemData inventoryData, int slotIndex, Action<bool, object> callback)
    {
        Hashtable param = SocketParam(inventoryData, slotIndex);
        param[ServerConst.str_blacksmith_param_gem_item_id] = gemData.ID;
        RequestManager.inst.SendRequest(ServerConst.str_blacksmith_method_embedGem, param, callback, true);
    }

    /// <summary>
    /// Takes the gem out of the socket and destroys it.
    /// </summary>
    public void Destroy(DB.InventoryItemData inventoryData, int slotIndex, Action<bool, object> callback)
    {
        RequestManager.inst.SendRequest(ServerConst.str_blacksmith_method_destroyGem, SocketParam(inventoryData, slotIndex), callback, true);
    }

    /// <summary>
    /// Takes the gem out of the socket back into the bag, spending a reclaim item.
    /// </summary>
    public void Reclaim(DB.InventoryItemData inventoryData, int slotIndex, Action<bool, object> callback)
    {
        RequestManager.inst.SendRequest(ServerConst.str_blacksmith_method_removeGem, SocketParam(inventoryData, slotIndex), callback, true);
    }

    /// <summary>
    /// Buys the reclaim item and reclaims the gem with it (the removal names the offer to buy).
    /// </summary>
    public void BuyAndReclaim(DB.InventoryItemData inventoryData, int slotIndex, Action<bool, object> callback)
    {
        Hashtable param = SocketParam(inventoryData, slotIndex);
        param["shop_id"] = ConfigManager.inst.DB_Shop.GetShopData(SHOP_RECLAIM_GEM).internalId;
        RequestManager.inst.SendRequest(ServerConst.str_blacksmith_method_removeGem, param, callback, true);
    }

    private Hashtable SocketParam(DB.InventoryItemData inventoryData, int slotIndex)
    {
        Hashtable param = new Hashtable();
        param[ServerConst.str_blacksmith_param_equipment_item_id] = inventoryData.itemId;
        param["bag_type"] = (int)inventoryData.bagType;
        param[ServerConst.str_blacksmith_param_gem_slot_id] = slotIndex;
        return param;
    }

    /// <summary>
    /// True when the gem is at its last level (it needs no experience to go on).
    /// </summary>
    public bool IsGemMaxLevel(long gemConfigId)
    {
        ConfigEquipmentGemInfo info = ConfigManager.inst.DB_EquipmentGem.GetData(gemConfigId);
        return info != null && info.expReqToNext <= 0;
    }

    /// <summary>
    /// Gems that feed experience to others (the common ones) rather than being socketed.
    /// </summary>
    public bool IsExpGem(DB.GemData gemData)
    {
        return gemData.GemType == GemConstant.GemType.COMMON;
    }

    /// <summary>
    /// The gem's next level: the row after it in the gem table when that is the same kind of gem
    /// one level up; null at the last level.
    /// </summary>
    public ConfigEquipmentGemInfo GetNextLevelGemConfig(long gemConfigId)
    {
        ConfigEquipmentGemInfo info = ConfigManager.inst.DB_EquipmentGem.GetData(gemConfigId);
        ConfigEquipmentGemInfo next = ConfigManager.inst.DB_EquipmentGem.GetData(gemConfigId + 1);
        if (info == null || next == null || next.slotType != info.slotType || next.gemType != info.gemType || next.level != info.level + 1)
            return null;
        return next;
    }

    public bool IsGemBagFull(GemConstant.SlotType slotType)
    {
        return GetGemBagLeftCapacity(slotType) <= 0;
    }

    /// <summary>
    /// How many more gems of the slot type the bag takes; socketed gems take no room.
    /// </summary>
    public int GetGemBagLeftCapacity(GemConstant.SlotType slotType)
    {
        return Math.Max(GetGemBagCapacity() - DB.DBManager.inst.DB_Gems.GetSocketableGemCount(slotType), 0);
    }

    /// <summary>
    /// How many gems out of sockets the bag holds, of each slot type.
    /// </summary>
    public int GetGemBagCapacity()
    {
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("gem_bag_capacity");
        return info != null ? info.ValueInt : 0;
    }

    /// <summary>
    /// The gems as the bag lists them: gems alike (same row, same experience, both out of a
    /// socket) share one entry with their count, in the order of the list.
    /// </summary>
    public List<GemDataWrapper> GetGemDataWrapper(List<DB.GemData> gems)
    {
        List<GemDataWrapper> wrappers = new List<GemDataWrapper>();
        for (int i = 0; i < gems.Count; i++)
        {
            GemDataWrapper same = null;
            for (int j = 0; j < wrappers.Count && !gems[i].Inlaid; j++)
            {
                DB.GemData other = wrappers[j].GemData;
                if (!other.Inlaid && other.ConfigId == gems[i].ConfigId && other.Exp == gems[i].Exp)
                {
                    same = wrappers[j];
                    break;
                }
            }
            if (same != null)
                same.GemCount++;
            else
                wrappers.Add(new GemDataWrapper(gems[i], 1));
        }
        return wrappers;
    }
}
