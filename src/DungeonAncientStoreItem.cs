using System;
using UnityEngine;

/// <summary>
/// One offer of the dungeon's ancient store: the item's icon, name and how many are held, its
/// price in the store's currency, and a buy button that hands the offer to the store.
/// </summary>
public class DungeonAncientStoreItem : MonoBehaviour
{
	public UITexture icon;
	public UILabel itemName;
	public UILabel owned;
	public UILabel price;
	public UIButton buyButton;

	private ShopStaticInfo _shop;
	private Action<ShopStaticInfo> _onBuy;

	public void SetData(ShopStaticInfo shop, Action<ShopStaticInfo> onBuy)
	{
		_shop = shop;
		_onBuy = onBuy;
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(shop.Item_InternalId);
		BuilderFactory.Instance.HandyBuild(icon, item.ImagePath, null);
		itemName.text = item.LocName;
		owned.text = Utils.FormatThousands(ItemBag.Instance.GetItemCount(shop.Item_InternalId).ToString());
		price.text = Utils.FormatThousands(shop.Price.ToString());
		buyButton.isEnabled = ItemBag.Instance.GetItemCount(shop.Currency) >= shop.Price;
	}

	public void OnBuyClick()
	{
		_onBuy(_shop);
	}
}
