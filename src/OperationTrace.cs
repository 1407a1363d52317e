/*
 * Builds analytics events for the BI tracer. Each Trace method puts its fields into a Hashtable,
 * turns it into JSON with Utils.Object2Json, logs the call and passes an event name and the JSON
 * to TraceAction. Click events all go through TraceClick, and the prefix helpers join a ClickArea
 * prefix and a key into one area_id. Page open and close events are sent only for names in
 * allPageNeedTrace. Those entries carry the (Clone) suffix that Unity adds to instantiated
 * objects, so callers must pass the instance's name. The list is public and mutable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Sends usage events to Ixnelix BI. Each event is a JSON object built from a Hashtable.
/// </summary>
public static class OperationTrace
{
	//所有界面做行为链路统计，为了防止统计过多客户端会卡死，枚举新界面
	public static List<string> allPageNeedTrace = new List<string>()
	{
		"VipBaseDlg(Clone)",
		"GetMoreResDlg(Clone)",
		"IAPStoreDialog(Clone)",
		"IAPStoreMonthlyDisountDlg(Clone)",
		"IAPRecommendedPackageDialog(Clone)",
		"ActivityMainDlg(Clone)",
		"MonthCardPopupB(Clone)",
		"SubscibePopup(Clone)",
		"SignPopup(Clone)",
		"IAPDailyRechargePopup(Clone)"
	};

	/// <summary>
	///	点击圆形菜单统计
	/// </summary>
	public static void TraceClickCircleMenu(string key)
	{
		// For example, key Build gives the area_id CircleMenu_Build.
		TraceClick(string.Format("{0}{1}", ClickArea.ClickCircleMenuPrefix, key));
	}
	
	/// <summary>
	///	点击建筑统计
	/// </summary>
	public static void TraceClickCityBuilding(string buildingType)
	{
		TraceClick(string.Format("{0}{1}", ClickArea.ClickBuildingPrefix, buildingType));
	}
	
	/// <summary>
	/// 弹出获取更多窗口统计
	/// </summary>
	/// <param name="clickFrom"></param>
	public static void TraceClickGetMoreButton(string clickFrom)
	{
		// Get-more clicks are dropped entirely while the IAP store is disabled.
		if (Utils.IsIAPStoreEnabled)
		{
			TraceClick(string.Format("{0}{1}", ClickArea.ClickGetMoreButtonPrefix, clickFrom));
		}
	}
	
	/// <summary>
	/// 查看排行统计
	/// </summary>
	/// <param name="rankId"></param>
	public static void TraceRank(string rankId, Hashtable rewardData)
	{
		Debug.Log(string.Format("OperationTrace::TraceRank({0}, {1})", rankId, rewardData));
		
		Hashtable areaIdMap = new Hashtable();
		areaIdMap["rank_id"] = rankId;
		// rank_order carries the whole reward Hashtable, nested as an object in the JSON. The log
		// line above prints only the Hashtable's type name.
		areaIdMap["rank_order"] = rewardData;
		
		string data = Utils.Object2Json(areaIdMap);
			
		Ixnelix.IxnelixBi.Instance.TraceAction("rank_detail", data);
	}
	
	/// <summary>
	/// 点击按钮统计
	/// </summary>
	public static void TraceClick(string areaId)
	{
		Debug.Log(string.Format("OperationTrace::TraceClick({0})", areaId));
		
		Hashtable areaIdMap = new Hashtable();
		areaIdMap["area_id"] = areaId;
		
		string data = Utils.Object2Json(areaIdMap);
			
		Ixnelix.IxnelixBi.Instance.TraceAction("click_area", data);
	}
	
	/// <summary>
	/// 打开界面统计
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="autoOpen"></param>
	public static void TraceOpenPage(string pageId, bool autoOpen)
	{
		// List.Contains compares exact strings, so a page name without the (Clone) suffix, or in a
		// different case, is not traced.
		if (!allPageNeedTrace.Contains(pageId))
			return;
		
		Debug.Log(string.Format("OperationTrace::TraceOpenPage({0}, {1})",
		                        pageId, autoOpen));
		
		Hashtable openPageData = new Hashtable();
		openPageData["page_id"] = pageId;
		// The boolean is sent as 1 or 0, not as true or false.
		openPageData["auto_open"] = autoOpen?1:0;
		
		string data = Utils.Object2Json(openPageData);
		
		Ixnelix.IxnelixBi.Instance.TraceAction("open_page", data);
	}
	
	/// <summary>
	/// 关闭界面统计
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="autoOpen"></param>
	public static void TraceClosePage(string pageId, bool autoOpen)
	{
		if (!allPageNeedTrace.Contains(pageId))
			return;
		
		Debug.Log(string.Format("OperationTrace::TraceClosePage({0}, {1})",
		                        pageId, autoOpen));
		
		Hashtable closePageData = new Hashtable();
		closePageData["page_id"] = pageId;
		// Close events carry the same two fields as open events; only the event name differs.
		closePageData["auto_open"] = autoOpen?1:0;
		
		string data = Utils.Object2Json(closePageData);
		
		Ixnelix.IxnelixBi.Instance.TraceAction("close_page", data);
	}
	
	/// <summary>
	/// 查看商品详情统计
	/// </summary>
	/// <param name="page"></param>
	/// <param name="packageId"></param>
	/// <param name="packageOrder"></param>
	/// <param name="totalPackageCount"></param>
	/// <param name="price"></param>
	/// <param name="isSubscribe"></param>
	/// <param name="discount"></param>
	/// <param name="remainTime"></param>
	public static void TraceViewShopItemDetail(string page
	                                           , string packageId
	                                           , int packageOrder
	                                           , int totalPackageCount
	                                           , double price
	                                           , bool isSubscribe
	                                           , double discount
	                                           , long remainTime)
	{
		Debug.Log(string.Format("OperationTrace::TraceViewShopItemDetail({0},{1},{2},{3},{4},{5},{6},{7})"
		                        , page
		                        , packageId
		                        , packageOrder
		                        , totalPackageCount
		                        , price
		                        , isSubscribe
		                        , discount
		                        , remainTime));
		
		Hashtable viewShopItemDetailData = new Hashtable();
		viewShopItemDetailData["page_id"] = page;
		viewShopItemDetailData["package_id"] = packageId;
		viewShopItemDetailData["package_order"] = packageOrder;
		viewShopItemDetailData["total_package_count"] = totalPackageCount;
		viewShopItemDetailData["price"] = price;
		// Sent under the key is_subscriber, as 1 or 0.
		viewShopItemDetailData["is_subscriber"] = isSubscribe?1:0;
		viewShopItemDetailData["discount"] = discount;
		// price, discount and remain_time are sent in whatever units the caller passes; nothing is
		// converted here.
		viewShopItemDetailData["remain_time"] = remainTime;
		
		string data = Utils.Object2Json(viewShopItemDetailData);
		
		Ixnelix.IxnelixBi.Instance.TraceAction("view_shop_item_detail", data);
	}
}
