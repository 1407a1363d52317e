using System;
using UI;

/// <summary>
/// The popup that uses one item, or buys it and uses it when the player has none: itemStaticInfo
/// is the item, titleText and btnText the popup's title and button, and callback gets whether it
/// was used and the reply.
/// </summary>
public class UseOrBuyAndUseItemPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public ItemStaticInfo itemStaticInfo;
		public Action<bool, object> callback;
		public string titleText;
		public string btnText;
	}

	public UILabel title;
	public UILabel itemName;
	public UILabel itemDescription;
	public UITexture itemIcon;
	/// <summary>
	/// How many the player holds, or the gold price of one when none is held.
	/// </summary>
	public UILabel ownedOrPrice;
	public UILabel buttonText;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		ItemStaticInfo item = _parameter.itemStaticInfo;
		title.text = _parameter.titleText;
		buttonText.text = _parameter.btnText;
		itemName.text = item.LocName;
		itemDescription.text = item.LocDescription;
		BuilderFactory.Instance.HandyBuild(itemIcon, item.ImagePath);
		long owned = ItemBag.Instance.GetItemCount(item.internalId);
		ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId);
		ownedOrPrice.text = owned > 0 || shop == null ? owned.ToString() : shop.Price.ToString();
	}

	/// <summary>
	/// Uses one held item, else buys one from the shop offer that sells it and uses it.
	/// </summary>
	public void OnButtonClick()
	{
		ItemStaticInfo item = _parameter.itemStaticInfo;
		if (ItemBag.Instance.GetItemCount(item.internalId) > 0)
		{
			ItemBag.Instance.UseItem(item.internalId, 1, null, OnUsed);
			return;
		}
		ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId);
		if (shop != null && ItemBag.Instance.CheckCanBuyShopItem(shop.ID, true))
			ItemBag.Instance.BuyAndUseShopItem(shop.internalId, 1, null, OnUsed);
	}

	private void OnUsed(bool ok, object data)
	{
		if (ok)
			UIManager.inst.ClosePopup(ID);
		if (_parameter.callback != null)
			_parameter.callback(ok, data);
	}
}
