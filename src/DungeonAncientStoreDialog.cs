using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The dragon knight dungeon's store: the offers of its shop group, paid in its currency item, whose
/// held count it shows; buying one asks the server and refreshes the counts.
/// </summary>
public class DungeonAncientStoreDialog : Dialog
{
	/// <summary>
	/// Which store to show: the shop group of its goods and the item they are paid with.
	/// </summary>
	public class Parameter : Dialog.DialogParameter
	{
		public string group;
		public string currency;
	}

	/// <summary>
	/// Whether the magic store is open; the server sends it with the user data at login.
	/// </summary>
	public static bool MagicStoreEnabled = false;

	public UITexture currencyIcon;
	public UILabel currencyCount;
	public UIScrollView scrollView;
	public UIGrid grid;
	public DungeonAncientStoreItem itemTemplate;

	private Parameter _parameter;
	private List<DungeonAncientStoreItem> _items = new List<DungeonAncientStoreItem>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// Shown again on the way back from a screen opened over it, with no parameter: it keeps its own.
		if (orgParam != null)
			_parameter = orgParam as Parameter;
		itemTemplate.gameObject.SetActive(false);
		DBManager.inst.DB_Item.onDataChanged += OnItemChanged;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		DBManager.inst.DB_Item.onDataChanged -= OnItemChanged;
		ClearItems();
		BuilderFactory.Instance.Release(currencyIcon);
		base.OnHide(orgParam);
	}

	private void OnItemChanged(long internalId)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		ItemStaticInfo currency = ConfigManager.inst.DB_Items.GetItem(_parameter.currency);
		BuilderFactory.Instance.HandyBuild(currencyIcon, currency.ImagePath, null);
		currencyCount.text = Utils.FormatThousands(ItemBag.Instance.GetItemCount(currency.internalId).ToString());
		ClearItems();
		List<ShopStaticInfo> offers = ConfigManager.inst.DB_Shop.GetShopDatasByGroup(_parameter.group);
		for (int i = 0; i < offers.Count; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate.gameObject);
			go.SetActive(true);
			DungeonAncientStoreItem item = go.GetComponent<DungeonAncientStoreItem>();
			item.SetData(offers[i], OnBuy);
			_items.Add(item);
		}
		grid.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearItems()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].transform.parent = null;
			Destroy(_items[i].gameObject);
		}
		_items.Clear();
	}

	private void OnBuy(ShopStaticInfo shop)
	{
		ItemBag.Instance.BuyShopItem(shop.internalId, 1, null, delegate (bool ret, object data)
		{
			if (!ret)
				return;
			AudioManager.Instance.StopAndPlaySound("sfx_item_buy");
			ToastManager.Instance.AddBasicToast(ConfigManager.inst.DB_Items.GetItem(shop.Item_InternalId).ImagePath, "toast_item_buy_item_title", "toast_item_buy_success");
		});
	}
}
