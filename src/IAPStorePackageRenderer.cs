/*
 * Shows one bundle. The package and the purchase callbacks go to its panel, and up to three reward
 * item cells are built under a grid from the package's personal and alliance reward groups. Each
 * UpdateUI destroys the old cells and rebuilds them from the config tables.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class IAPStorePackageRenderer : IAPStoreRenderer
{
	public GameObject m_ItemPrefab;
	public IAPStorePackagePanel m_Panel;
	public UIGrid m_Grid;

	private IAPStorePackage m_StorePackage;
	private Dictionary<long, IAPStoreContentRenderer> m_ItemList = new Dictionary<long, IAPStoreContentRenderer>();

	public IAPStorePackage Package
	{
		get { return m_StorePackage; }
	}

	public void SetData(IAPStorePackage storePackage, Action onPurchaseBegin, Action<long> onPurchaseEnd, Action detailButtonCallback = null)
	{
		m_StorePackage = storePackage;
		m_Panel.OnPurchaseBegin = onPurchaseBegin;
		m_Panel.OnPurchaseEnd = onPurchaseEnd;
		m_Panel.OnDetailButtonClicked = detailButtonCallback;

		UpdateUI();

		
	}

	public override void UpdateUI()
	{
		m_Panel.SetData(m_StorePackage);

		IAPPackageInfo packageInfo = m_StorePackage.package;
		IAPRewardInfo rewardInfo1 = ConfigManager.inst.DB_IAPRewards.Get(packageInfo.reward_group_id);
		IAPRewardInfo rewardInfo2 = ConfigManager.inst.DB_IAPRewards.Get(packageInfo.alliance_reward_group);

		// Old cells are removed before both groups are added, so the three-cell cap counts across
		// the two groups together.
		ClearData();

		UpdateData(rewardInfo1);
		UpdateData(rewardInfo2);

		m_Grid.Reposition();
	}

	void UpdateData(IAPRewardInfo rewardInfo)
	{
		if(rewardInfo == null || rewardInfo.Rewards == null)
			return;

		var rewards = rewardInfo.GetRewards();
		rewards.Sort(Compare);

		// The cap checks m_ItemList, so the second group only fills what the first left. Example:
		// four personal rewards and two alliance rewards yield only the three lowest-Priority
		// personal items.
		for (int i = 0; i < rewards.Count && m_ItemList.Count < 3; ++i)
		{
			var rewardPair = rewards[i];
			long itemId = rewardPair.internalID;
			if (m_ItemList.ContainsKey(itemId))
				continue;
			int itemValue = rewardPair.value;
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

			GameObject itemObj = GameObject.Instantiate(m_ItemPrefab);
			itemObj.SetActive(true);
			itemObj.transform.parent = m_Grid.transform;
			itemObj.transform.localScale = Vector3.one;
			

			IAPStoreContentRenderer renderer = itemObj.GetComponent<IAPStoreContentRenderer>();
			renderer.SetData(itemInfo, itemValue);

			// Keyed by item id; an item already shown from the other group is skipped above.
			m_ItemList.Add(itemId, renderer);
		}
	}

	void ClearData()
	{
		foreach (var renderer in m_ItemList.Values)
		{
			renderer.gameObject.SetActive(false);
			// Unparented before Destroy, which only takes effect at frame end, so the grid's
			// Reposition in the same frame ignores these cells.
			renderer.transform.parent = null;
			GameObject.Destroy(renderer.gameObject);
		}
		m_ItemList.Clear();
	}

	/// <summary>
	/// Sorts ascending by each item's Priority from the items table.
	/// </summary>
	private static int Compare(Reward.RewardsValuePair x, Reward.RewardsValuePair y)
	{
		var itemStaticInfo1 = ConfigManager.inst.DB_Items.GetItem(x.internalID);
		var itemStaticInfo2 = ConfigManager.inst.DB_Items.GetItem(y.internalID);
		return itemStaticInfo1.Priority - itemStaticInfo2.Priority;
	}
}
