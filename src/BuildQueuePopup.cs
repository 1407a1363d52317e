/*
 * Shows how long a build job needs and how much time the queue has left, with the price of
 * buyCount build-queue shop items. Buying also uses the items, and the popup closes only when that
 * succeeds.
 */
using UI;
using UnityEngine;

/// <summary>
/// Shown when the build queue has too little time left for a job: offers to buy and use
/// buyCount build-queue items.
/// </summary>
public class BuildQueuePopup : Popup
{
	private const string SHOP_ITEM_ID = "shopitem_build_queue_middle";

	public class Parameter : PopupParameter
	{
		public bool showLimit;
		public string needTimeString;
		public string remainTimeString;
		public int buyCount;
	}

	[SerializeField]
	private GameObject _limitRoot;
	[SerializeField]
	private UILabel _labelNeedTime;
	[SerializeField]
	private UILabel _labelRemainTime;
	[SerializeField]
	private UILabel _labelBuyCount;
	[SerializeField]
	private UILabel _labelPrice;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_limitRoot.SetActive(_parameter.showLimit);
		_labelNeedTime.text = _parameter.needTimeString;
		_labelRemainTime.text = _parameter.remainTimeString;
		_labelBuyCount.text = "x" + _parameter.buyCount;
		// The total is the item's unit price times buyCount, so a price of 300 with buyCount 2
		// shows 600.
		_labelPrice.text = Utils.FormatThousands((ItemBag.Instance.GetShopItemPrice(SHOP_ITEM_ID) * _parameter.buyCount).ToString());
	}

	public void OnBuyClicked()
	{
		ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopData(SHOP_ITEM_ID);
		// This relies on _parameter, which OnOpen sets. On failure ret is false and the popup
		// stays open so the player can try again.
		ItemBag.Instance.BuyAndUseShopItem(shop.internalId, _parameter.buyCount, null, delegate(bool ret, object data)
		{
			if (ret)
			{
				OnCloseClicked();
			}
		});
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
