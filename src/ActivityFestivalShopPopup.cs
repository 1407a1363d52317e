using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The festival shop panel inside the activity hub. Show asks the server for the festival's goods
/// (actions named like the other activity actions: "activity:getFestivalShopInfo" and
/// "activity:buyFestivalShopItem", keyed by activity_id and goods_id) and lists them: item
/// picture, name, price and how many can still be bought. A click buys one and lists the reply's
/// goods again; back returns to the festival's entrance panel.
/// </summary>
public class ActivityFestivalShopPopup : MonoBehaviour
{
	private class Goods
	{
		public long goodsId;
		public long itemId;
		public long price;
		public long buyCount;
		public long maxBuyCount;

		public void Decode(Hashtable data)
		{
			DatabaseTools.UpdateData(data, "goods_id", ref goodsId);
			DatabaseTools.UpdateData(data, "item_id", ref itemId);
			DatabaseTools.UpdateData(data, "price", ref price);
			DatabaseTools.UpdateData(data, "buy_count", ref buyCount);
			DatabaseTools.UpdateData(data, "max_buy_count", ref maxBuyCount);
		}

		public long LeftCount
		{
			get { return maxBuyCount - buyCount; }
		}
	}

	public IconGroup group;
	public UIScrollView scrollView;

	private long _activityId;
	private List<Goods> _goods = new List<Goods>();

	public void Show(long activityId)
	{
		_activityId = activityId;
		gameObject.SetActive(true);
		Hashtable postData = new Hashtable();
		postData["activity_id"] = activityId;
		RequestManager.inst.SendRequest("activity:getFestivalShopInfo", postData, OnShopLoaded, true);
	}

	public void Hide()
	{
		group.Dispose();
		_goods.Clear();
		gameObject.SetActive(false);
	}

	private void OnShopLoaded(bool ret, object data)
	{
		if (!ret)
			return;
		Hashtable result = data as Hashtable;
		ArrayList rows = result != null ? result["goods"] as ArrayList : null;
		if (rows == null)
			return;
		_goods.Clear();
		List<IconData> icons = new List<IconData>();
		for (int i = 0; i < rows.Count; i++)
		{
			Hashtable row = rows[i] as Hashtable;
			if (row == null)
				continue;
			Goods goods = new Goods();
			goods.Decode(row);
			ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(goods.itemId);
			if (item == null)
				continue;
			_goods.Add(goods);
			IconData icon = new IconData(item.ImagePath, item.LocName, goods.price.ToString(), goods.LeftCount.ToString());
			icon.Data = goods.itemId;
			icons.Add(icon);
		}
		group.CreateIcon(icons);
		for (int i = 0; i < group.Icons.Count; i++)
		{
			group.Icons[i].OnIconClickDelegate = OnGoodsClick;
		}
		scrollView.ResetPosition();
	}

	private void OnGoodsClick(Icon icon)
	{
		int index = group.Icons.IndexOf(icon);
		if (index < 0 || index >= _goods.Count)
			return;
		Goods goods = _goods[index];
		if (goods.LeftCount <= 0)
			return;
		Hashtable postData = new Hashtable();
		postData["activity_id"] = _activityId;
		postData["goods_id"] = goods.goodsId;
		RequestManager.inst.SendRequest("activity:buyFestivalShopItem", postData, OnShopLoaded, true);
	}

	public void OnBackClick()
	{
		GetComponentInParent<ActivityMainDlg>().ShowFestivalEntrance(_activityId);
	}
}
