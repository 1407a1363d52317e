/*
 * Base item-use handler and factory. Create maps an item's type, or the type of a shop entry's
 * item, to a handler subclass. UseItem runs NormalUse, which asks Check how that type is used.
 * DirectlyUse consumes one item; BatchUse opens a quantity popup when more than one is held; every
 * other result goes to the virtual CustomUse, which subclasses override. Info and ShopInfo resolve
 * configs lazily from whichever id the constructor stored and cache them.
 */
using System;
using UI;
using UnityEngine;

public class ItemBaseUse
{
    /// <summary>
    /// Each constructor sets exactly one of these four ids; Info and ShopInfo fall back between
    /// them.
    /// </summary>
    protected string item_id;
    protected string shop_id;
    protected long item_internal;
    protected long shop_internal;
    /// <summary>
    /// Caches filled on first access. A null result is looked up again on the next access.
    /// </summary>
    protected ItemStaticInfo _info;
    protected ShopStaticInfo _shopInfo;

    /// <summary>
    /// Result of Check: NotUse for items that can't be used or types not listed, DirectlyUse for
    /// one at a time, BatchUse for a quantity choice, Custom for subclass handling.
    /// </summary>
    public enum UseType
    {
        NotUse = 0,
        DirectlyUse,
        BatchUse,
        Custom,
    }

    /// <summary>
    /// With isShopItem the id is a shop internal id and item_internal is reset, so (42, true) gives
    /// shop_internal 42 and item_internal 0.
    /// </summary>
    public ItemBaseUse(long id, bool isShopItem = false)
    {
        item_internal = id;
        if (isShopItem)
        {
            shop_internal = id;
            item_internal = 0;
        }
    }

    /// <summary>
    /// With isShopItem the string is a shop id and item_id is set to empty.
    /// </summary>
    public ItemBaseUse(string id, bool isShopItem = false)
    {
        item_id = id;
        if (isShopItem)
        {
            shop_id = id;
            item_id = string.Empty;
        }
    }

    /// <summary>
    /// Lookup order is item_internal, then item_id (overriding it), then the item named by ShopInfo
    /// if nothing was found. Example: built with shop id 42, no item id is set, so ShopInfo loads
    /// shop 42 and its Item_InternalId gives the item.
    /// </summary>
    public ItemStaticInfo Info
    {
        get
        {
            if (_info == null)
            {
                if (item_internal > 0)
                {
                    _info = ConfigManager.inst.DB_Items.GetItem(item_internal);
                }
                if (!string.IsNullOrEmpty(item_id))
                {
                    _info = ConfigManager.inst.DB_Items.GetItem(item_id);
                }
                if (_info == null && ShopInfo != null)
                {
                    _info = ConfigManager.inst.DB_Items.GetItem(ShopInfo.Item_InternalId);
                }
            }
            return _info;
        }
    }

    /// <summary>
    /// Shop ids are tried first, the internal id overriding the string. If neither finds an entry,
    /// the shop entry is searched by the item id instead.
    /// </summary>
    public ShopStaticInfo ShopInfo
    {
        get
        {
            if (_shopInfo == null)
            {
                if (!string.IsNullOrEmpty(shop_id))
                {
                    _shopInfo = ConfigManager.inst.DB_Shop.GetShopData(shop_id);
                }
                if (shop_internal > 0)
                {
                    _shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(shop_internal);
                }
                if (_shopInfo == null)
                {
                    if (item_internal > 0)
                    {
                        _shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item_internal);
                    }
                    if (!string.IsNullOrEmpty(item_id))
                    {
                        // The string item id is resolved to an internal id before the shop search.
                        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(item_id);
                        _shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId);
                    }
                }
            }
            return _shopInfo;
        }
    }

    /// <summary>
    /// Overridable entry point; by default it routes through NormalUse.
    /// </summary>
    public virtual void UseItem(System.Action<bool, object> resultHandler = null)
    {
        NormalUse(resultHandler);
    }

    /// <summary>
    /// NotUse and Custom both fall into the default branch, so both reach CustomUse.
    /// </summary>
    protected void NormalUse(System.Action<bool, object> resultHandler = null)
    {
        UseType useType = Check(Info.internalId);
        switch (useType)
        {
            case UseType.DirectlyUse:
                {
                    DirectlyUse(resultHandler);
                }
                break;
            case UseType.BatchUse:
                {
                    // Count reads the bag: with 3 held the quantity popup opens, while with 1 or 0
                    // a single item is used at once.
                    if (Count > 1)
                    {
                        ItemUseOrBuyPopup.Parameter param = new ItemUseOrBuyPopup.Parameter();
                        param.item_id = Info.internalId;
                        UIManager.inst.OpenPopup("ItemUseOrBuyPopup", param);
                    }
                    else
                    {
                        ItemBag.Instance.UseItem(Info.internalId, 1, null, resultHandler);
                    }
                }
                break;
            default:
                {
                    CustomUse(resultHandler);
                }
                break;
        }
    }


    /// <summary>
    /// Consumes exactly one item by internal id and passes resultHandler on to the bag.
    /// </summary>
    protected void DirectlyUse(System.Action<bool, object> resultHandler = null)
    {
        ItemBag.Instance.UseItem(Info.internalId, 1, null, resultHandler);
    }

    /// <summary>
    /// Current quantity of this item in the bag, read fresh on each access.
    /// </summary>
    protected long Count
    {
        get { return ItemBag.Instance.GetItemCount(Info.internalId); }
    }

    /// <summary>
    /// Does nothing here; subclasses put their type-specific flow in overrides.
    /// </summary>
    protected virtual void CustomUse(System.Action<bool, object> resultHandler = null)
    {
    }
    /// <summary>
    /// A shop id is first turned into its item's internal id. Every handler is then built with that
    /// item id and isShopItem false, so its Info resolves directly. Types without a case get a
    /// plain ItemBaseUse.
    /// </summary>
    public static ItemBaseUse Create(long id, bool isShopItem = false)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
        if (isShopItem)
        {
            ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
            info = ConfigManager.inst.DB_Items.GetItem(shopInfo.Item_InternalId);
        }
        ItemBaseUse item = null;
        switch (info.Type)
        {
            case ItemBag.ItemType.peaceshield:
            case ItemBag.ItemType.antiscout:
            case ItemBag.ItemType.alert:
            case ItemBag.ItemType.gatherspeed:
            case ItemBag.ItemType.marchsize:
            case ItemBag.ItemType.attack:
            case ItemBag.ItemType.defense:
            case ItemBag.ItemType.upkeepreduction:
                item = new CityBuffUse(info.internalId);
                break;
            case ItemBag.ItemType.randomteleport:
                item = new RandomTeleportUse(info.internalId);
                break;
            case ItemBag.ItemType.player_rename:
                item = new PlayerRenameUse(info.internalId);
                break;
            case ItemBag.ItemType.alliance_rename:
                item = new AllianceRenameUse(info.internalId);
                break;
            case ItemBag.ItemType.dragonrename:
                item = new DragonRenameUse(info.internalId);
                break;
            case ItemBag.ItemType.allianceteleport:
                item = new AllianceTeleportUse(info.internalId);
                break;
            case ItemBag.ItemType.fortress_teleport:
                item = new FortressTeleportUse(info.internalId);
                break;
            case ItemBag.ItemType.dragon_knight_rename:
                item = new DragonKnightRenameUse(info.internalId);
                break;
            case ItemBag.ItemType.castle_display:
                item = new CityDecorationUse(info.internalId);
                break;
            case ItemBag.ItemType.wish_well_gem:
                item = new WishWellGemUse(info.internalId);
                break;
            case ItemBag.ItemType.megaphone:
                item = new MegaphoneUse(info.internalId);
                break;
            case ItemBag.ItemType.boss_summoner:
                item = new WorldBossUse(info.internalId);
                break;
            case ItemBag.ItemType.treasure_map:
                item = new TreasureMapUse(info.internalId);
                break;
            case ItemBag.ItemType.item_postman:
                item = new ItemPostManUse(info.internalId);
                break;
            case ItemBag.ItemType.equipment_gem:
                item = new ItemGemUse(info.internalId);
                break;
            case ItemBag.ItemType.parliament_hero_card:
                item = new HeroCardUse(info.internalId);
                break;
            case ItemBag.ItemType.altar_summon:
                item = new ItemAltarSummonUse(info.internalId);
                break;
            case ItemBag.ItemType.lord_title:
                item = new ItemLordTitleUse(info.internalId);
                break;
            default:
                item = new ItemBaseUse(info.internalId);
                break;
        }
        return item;
    }

    /// <summary>
    /// An item whose config has CanUse false is NotUse whatever its type; types missing from every
    /// case also stay NotUse.
    /// </summary>
    public static UseType Check(long item_id)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(item_id);
        var useType = UseType.NotUse;
        if (!info.CanUse)
        {
            return useType;
        }

        switch (info.Type)
        {
            case ItemBag.ItemType.upkeepreduction:
            case ItemBag.ItemType.peaceshield:
            case ItemBag.ItemType.antiscout:
            case ItemBag.ItemType.gatherspeed:
            case ItemBag.ItemType.player_rename:
            case ItemBag.ItemType.alliance_rename:
            case ItemBag.ItemType.dragonrename:
            case ItemBag.ItemType.wish_well_gem:
            case ItemBag.ItemType.allianceteleport:
            case ItemBag.ItemType.megaphone:
            case ItemBag.ItemType.boss_summoner:
            case ItemBag.ItemType.castle_display:
            case ItemBag.ItemType.treasure_map:
            case ItemBag.ItemType.dragon_knight_rename:
            case ItemBag.ItemType.item_postman:
            case ItemBag.ItemType.fortress_teleport:
            case ItemBag.ItemType.parliament_hero_card:
            case ItemBag.ItemType.altar_summon:
            case ItemBag.ItemType.lord_title:
            case ItemBag.ItemType.marchsize:
            case ItemBag.ItemType.attack:
            case ItemBag.ItemType.defense:
            case ItemBag.ItemType.randomteleport:
                useType = UseType.Custom;
                break;
            case ItemBag.ItemType.vip:
                useType = UseType.DirectlyUse;
                break;
            case ItemBag.ItemType.energy:
            case ItemBag.ItemType.vippoint:
            case ItemBag.ItemType.lordexp:
            case ItemBag.ItemType.dragonexp:
            case ItemBag.ItemType.dragondark:
            case ItemBag.ItemType.dragonlight:
            case ItemBag.ItemType.gold:
            case ItemBag.ItemType.buildqueue:
            case ItemBag.ItemType.steel:
            case ItemBag.ItemType.casino1:
            case ItemBag.ItemType.casino2:
            case ItemBag.ItemType.alliance_boss_energy:
            case ItemBag.ItemType.dragon_knight_xp:
            case ItemBag.ItemType.buytroop:
            case ItemBag.ItemType.equipment_gem:
            case ItemBag.ItemType.dragon_shadow:
            case ItemBag.ItemType.food:
            case ItemBag.ItemType.wood:
            case ItemBag.ItemType.ore:
            case ItemBag.ItemType.silver:
            case ItemBag.ItemType.chest:
            case ItemBag.ItemType.casino:
                // Items of these types that have a CDGroup are used one at a time; without a
                // CDGroup they allow batch use, so a food item with an empty CDGroup gives
                // BatchUse.
                if (!string.IsNullOrEmpty(info.CDGroup))
                {
                    useType = UseType.DirectlyUse;
                }
                else
                {
                    useType = UseType.BatchUse;
                }
                break;
            default:
                break;
        }
        return useType;
    }
}
