using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's items as the game uses them: how many are held (DBManager's "consumables" rows),
/// using them through the server, and which arrived since the bag was loaded.
/// </summary>
public class ItemBag
{
    /// <summary>
    /// What an item does; the items table names it per item.
    /// </summary>
    public enum ItemType
    {
        food,
        wood,
        ore,
        silver,
        gold,
        steel,
        speedup,
        dungeon_cd_speedup,
        march_speedup,
        buildqueue,
        buytroop,
        chest,
        casino,
        casino1,
        casino2,
        energy,
        alliance_boss_energy,
        lordexp,
        vip,
        vippoint,
        dragonexp,
        dragonlight,
        dragondark,
        dragonrename,
        dragon_shadow,
        dragon_knight_xp,
        dragon_knight_rename,
        player_rename,
        alliance_rename,
        lord_title,
        castle_display,
        peaceshield,
        antiscout,
        attack,
        defense,
        gatherspeed,
        marchsize,
        upkeepreduction,
        alert,
        megaphone,
        item_postman,
        randomteleport,
        allianceteleport,
        fortress_teleport,
        treasure_map,
        boss_summoner,
        altar_summon,
        equipment_gem,
        wish_well_gem,
        parliament_hero_card,
        parliament_hero_card_chip
    }

    private static ItemBag _instance;

    public static ItemBag Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ItemBag();
            return _instance;
        }
    }

    /// <summary>
    /// Raised when the set of new items changes.
    /// </summary>
    public event Action OnNewItemChange;

    /// <summary>
    /// Items that arrived, or grew in number, after the bag was loaded.
    /// </summary>
    private HashSet<long> _newItems = new HashSet<long>();

    /// <summary>
    /// How many of each item the bag last saw, to tell a gain from a use.
    /// </summary>
    private Dictionary<long, long> _lastCounts = new Dictionary<long, long>();

    protected ItemBag()
    {
        List<ConsumableItemData> held = DBManager.inst.DB_Item.GetHeldItems();
        for (int i = 0; i < held.Count; i++)
            _lastCounts[held[i].internalId] = held[i].quantity;
        DBManager.inst.DB_Item.onDataCreated += OnItemArrived;
        DBManager.inst.DB_Item.onDataUpdated += OnItemArrived;
        DBManager.inst.DB_Item.onDataRemoved += OnItemGone;
    }

    public long GetItemCount(long internalId)
    {
        return DBManager.inst.DB_Item.GetQuantity(internalId);
    }

    /// <summary>
    /// By the item's name id (item_alliancetele ...); 0 for an unknown item.
    /// </summary>
    public long GetItemCount(string id)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
        return info != null ? GetItemCount(info.internalId) : 0;
    }

    /// <summary>
    /// True while one of the new items is still held.
    /// </summary>
    public bool HadNewItems()
    {
        return _newItems.Count > 0;
    }

    /// <summary>
    /// An item the player's city level is too low for cannot be used.
    /// </summary>
    public bool CheckCanUse(long internalId)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(internalId);
        if (info == null)
            return false;
        CityData city = PlayerData.inst.playerCityData;
        return city != null && city.level >= info.RequireLev;
    }

    /// <summary>
    /// Uses count of the item; extra carries what the item needs (a target and the like). The
    /// reply's data updates the bag before callback runs.
    /// </summary>
    public void UseItem(long internalId, long count, Hashtable extra, Action<bool, object> callback)
    {
        Hashtable param = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
        param["item_id"] = internalId;
        param["quantity"] = count;
        MessageHub.inst.GetPortByAction(ServerConst.str_item_method_useItem).SendRequest(param, callback, true);
    }

    /// <summary>
    /// By the item's name id; an unknown item fails at once.
    /// </summary>
    public void UseItem(string id, Hashtable extra, Action<bool, object> callback, int count = 1)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
        if (info == null)
        {
            if (callback != null)
                callback(false, null);
            return;
        }
        UseItem(info.internalId, count, extra, callback);
    }

    /// <summary>
    /// The gold price of a shop offer by its id (shopitem_targettele ...); 0 for an unknown offer.
    /// </summary>
    public int GetShopItemPrice(string shopId)
    {
        ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(shopId);
        return shop != null ? shop.Price : 0;
    }

    /// <summary>
    /// How many of the item a shop offer sells the player holds.
    /// </summary>
    public long GetItemCountByShopID(string shopId)
    {
        ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(shopId);
        return shop != null ? GetItemCount(shop.Item_InternalId) : 0;
    }

    /// <summary>
    /// True when the offer exists and the player has the gold for it; else, with showTip, tells
    /// the player the gold is short.
    /// </summary>
    public bool CheckCanBuyShopItem(string shopId, bool showTip = false)
    {
        ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(shopId);
        UserData user = PlayerData.inst.userData;
        bool canBuy = shop != null && user != null && user.currency.gold >= shop.Price;
        if (!canBuy && showTip)
            Utils.ShowNotEnoughGoldTip();
        return canBuy;
    }

    /// <summary>
    /// Uses the item a shop offer sells, by the offer's id.
    /// </summary>
    public void UseItemByShopItemID(string shopId, Hashtable extra, Action<bool, object> callback, int count = 1)
    {
        ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(shopId);
        if (shop == null)
        {
            if (callback != null)
                callback(false, null);
            return;
        }
        UseItem(shop.Item_InternalId, count, extra, callback);
    }

    /// <summary>
    /// Buys one of a shop offer by its id and uses it at once.
    /// </summary>
    public void BuyAndUseShopItem(string shopId, Hashtable extra, Action<bool, object> callback)
    {
        ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(shopId);
        if (shop == null)
        {
            if (callback != null)
                callback(false, null);
            return;
        }
        BuyAndUseShopItem(shop.internalId, 1, extra, callback);
    }

    /// <summary>
    /// Buys count of a shop offer (by its internal id) and uses them at once.
    /// </summary>
    public void BuyAndUseShopItem(long shopInternalId, long count, Hashtable extra, Action<bool, object> callback)
    {
        SendShopRequest(ServerConst.str_item_method_buyAndUseItem, shopInternalId, count, extra, callback);
    }

    /// <summary>
    /// Buys count of an item offered by the seven-day event (no shop row; by the item's internal
    /// id) into the bag.
    /// </summary>
    public void BuySevenDayItem(long itemInternalId, long count, Hashtable extra, Action<bool, object> callback)
    {
        Hashtable param = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
        param["item_id"] = itemInternalId;
        param["quantity"] = count;
        MessageHub.inst.GetPortByAction("sevenDays:buyItem").SendRequest(param, callback, true);
    }

    /// <summary>
    /// Buys count of a shop offer (by its internal id) into the bag.
    /// </summary>
    public void BuyShopItem(long shopInternalId, long count, Hashtable extra, Action<bool, object> callback)
    {
        SendShopRequest(ServerConst.str_item_method_buyItem, shopInternalId, count, extra, callback);
    }

    /// <summary>
    /// The held items that are forging scrolls of the bag's scroll table.
    /// </summary>
    public List<ConsumableItemData> GetConsumableScrollItems(BagType bagType)
    {
        ConfigEquipmentScroll scrolls = ConfigManager.inst.GetEquipmentScroll(bagType);
        return GetHeldItems(internalId => scrolls.GetDataByItemID(internalId) != null);
    }

    /// <summary>
    /// The held items that are scroll chips of the bag's chip table.
    /// </summary>
    public List<ConsumableItemData> GetConsumableScrollChipItems(BagType bagType)
    {
        ConfigEquipmentScrollChip chips = ConfigManager.inst.GetEquipmentScrollChip(bagType);
        return GetHeldItems(internalId => chips.GetDataByItemID(internalId) != null);
    }

    /// <summary>
    /// The held items that some scroll of the bag's scroll table takes as a forging material.
    /// </summary>
    public List<ConsumableItemData> GetConsumableEquipmentMaterialItems(BagType bagType)
    {
        ConfigEquipmentScroll scrolls = ConfigManager.inst.GetEquipmentScroll(bagType);
        return GetHeldItems(scrolls.IsMaterial);
    }

    /// <summary>
    /// The held items that are dragon emblems.
    /// </summary>
    public List<ConsumableItemData> GetDragonEmblemItems()
    {
        ConfigDragonEmblem emblems = ConfigManager.inst.DB_DragonEmblem;
        return GetHeldItems(internalId => emblems.GetInfoByItemID(internalId) != null);
    }

    private List<ConsumableItemData> GetHeldItems(Predicate<long> match)
    {
        List<ConsumableItemData> held = DBManager.inst.DB_Item.GetHeldItems();
        List<ConsumableItemData> list = new List<ConsumableItemData>();
        for (int i = 0; i < held.Count; i++)
        {
            if (match(held[i].internalId))
                list.Add(held[i]);
        }
        return list;
    }

    /// <summary>
    /// Sells count of a scroll or scroll chip (its row's internal id) for wood; the reply's data
    /// updates the bag before callback runs.
    /// </summary>
    public void SellItem(long internalId, long count, Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param["id"] = internalId;
        param["quantity"] = count;
        MessageHub.inst.GetPortByAction(ServerConst.str_item_method_sellItem).SendRequest(param, callback, true);
    }

    private void SendShopRequest(string action, long shopInternalId, long count, Hashtable extra, Action<bool, object> callback)
    {
        Hashtable param = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
        param["shop_id"] = shopInternalId;
        param["quantity"] = count;
        MessageHub.inst.GetPortByAction(action).SendRequest(param, callback, true);
    }

    private void OnItemArrived(long internalId)
    {
        long count = GetItemCount(internalId);
        long lastCount;
        _lastCounts.TryGetValue(internalId, out lastCount);
        _lastCounts[internalId] = count;
        // Rows of the first load are the bag as it was, not new arrivals.
        if (!GameEngine.IsReady() || count <= lastCount)
            return;
        if (_newItems.Add(internalId) && OnNewItemChange != null)
            OnNewItemChange();
    }

    private void OnItemGone(long internalId)
    {
        _lastCounts[internalId] = 0;
        if (_newItems.Remove(internalId) && OnNewItemChange != null)
            OnNewItemChange();
    }

    /// <summary>
    /// The resource keys a requirement table (BuildingResPopUp.requireRes) may hold; its other keys
    /// are item ids. Each key maps to the amount needed.
    /// </summary>
    private static readonly string[] RequireResourceKeys = { "food", "wood", "ore", "silver" };

    /// <summary>
    /// The resources the city lacks for the requirement: resource icon path to the amount missing.
    /// </summary>
    public static Dictionary<string, long> CalculateLackResources(Hashtable requireRes)
    {
        Dictionary<string, long> lack = new Dictionary<string, long>();
        foreach (string key in RequireResourceKeys)
        {
            long missing = GetLackResource(requireRes, key);
            if (missing > 0)
                lack["Texture/BuildingConstruction/" + key + "_icon"] = missing;
        }
        return lack;
    }

    /// <summary>
    /// The items the player lacks for the requirement: item icon path to the count missing.
    /// </summary>
    public static Dictionary<string, long> CalculateLackItems(Hashtable requireRes)
    {
        Dictionary<string, long> lack = new Dictionary<string, long>();
        foreach (DictionaryEntry entry in requireRes)
        {
            ItemStaticInfo item = GetRequiredItem(entry.Key.ToString());
            long missing = item != null ? GetLackItem(item, entry.Value) : 0;
            if (missing > 0)
                lack[item.ImagePath] = missing;
        }
        return lack;
    }

    /// <summary>
    /// The gold that buys what the requirement lacks: missing items at their shop price, missing
    /// resources through the cheapest shop offer of that resource's items (per unit it gives).
    /// </summary>
    public static int CalculateCost(Hashtable requireRes)
    {
        long gold = 0;
        foreach (string key in RequireResourceKeys)
        {
            long missing = GetLackResource(requireRes, key);
            if (missing > 0)
                gold += GetResourceGold((ItemType)Enum.Parse(typeof(ItemType), key), missing);
        }
        foreach (DictionaryEntry entry in requireRes)
        {
            ItemStaticInfo item = GetRequiredItem(entry.Key.ToString());
            long missing = item != null ? GetLackItem(item, entry.Value) : 0;
            ShopStaticInfo shop = missing > 0 ? ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId) : null;
            if (shop != null)
                gold += shop.Price * missing;
        }
        return (int)gold;
    }

    private static long GetLackResource(Hashtable requireRes, string key)
    {
        long need = 0;
        if (!requireRes.ContainsKey(key) || !DatabaseTools.UpdateData(requireRes[key], ref need))
            return 0;
        return need - GetCurrentResource(key);
    }

    private static long GetCurrentResource(string key)
    {
        CityResourceInfo.ResourceType type = (CityResourceInfo.ResourceType)Enum.Parse(typeof(CityResourceInfo.ResourceType), key.ToUpper());
        return (long)PlayerData.inst.playerCityData.resources.GetCurrentResource(type);
    }

    /// <summary>
    /// The item a requirement key names; null for a resource key or an unknown id.
    /// </summary>
    private static ItemStaticInfo GetRequiredItem(string key)
    {
        if (Array.IndexOf(RequireResourceKeys, key) >= 0)
            return null;
        return ConfigManager.inst.DB_Items.GetItem(key);
    }

    private static long GetLackItem(ItemStaticInfo item, object required)
    {
        long need = 0;
        DatabaseTools.UpdateData(required, ref need);
        return need - Instance.GetItemCount(item.internalId);
    }

    /// <summary>
    /// Gold for amount of a resource, bought as whole items of the offer that gives the most per
    /// gold; 0 when the shop sells none.
    /// </summary>
    private static long GetResourceGold(ItemType type, long amount)
    {
        long best = 0;
        List<ItemStaticInfo> items = ConfigManager.inst.DB_Items.GetItemListByType(type);
        for (int i = 0; i < items.Count; i++)
        {
            ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(items[i].internalId);
            long perItem = (long)items[i].Value;
            if (shop == null || perItem <= 0)
                continue;
            long gold = (amount + perItem - 1) / perItem * shop.Price;
            if (best == 0 || gold < best)
                best = gold;
        }
        return best;
    }
}
