/*
 * Confirms an IAP package purchase. OnOpen takes the package from its Parameter and fills the
 * package panel. It then builds one reward tile per distinct item from the personal and alliance
 * reward groups, sorted by item priority. OnBuy starts the purchase and closes the popup, and
 * closing destroys the tiles.
 */
using UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPBuyConfirmPopup : UI.Popup
{
	public class Parameter : UI.Popup.PopupParameter
	{
		public IAPStorePackage package;
	}

	public GameObject m_ItemPrefab;
	public IAPStorePackagePanel m_PackagePanel;
	public UIScrollView m_ScrollView;
    public UIGrid m_Grid;

	Parameter m_Parameter;
    /// <summary>
    /// Keyed by item internal ID, so an item present in both reward groups gets a single tile.
    /// </summary>
    Dictionary<long, IAPStoreContentRenderer> m_ItemList = new Dictionary<long, IAPStoreContentRenderer>();

    #region Override from Dialog and Popup
    public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		m_Parameter = orgParam as Parameter;

		UpdateUI ();
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		ClearData ();
	}
	#endregion

	#region Ui Event Handlers
	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup (ID);
	}

	public void OnBuy()
	{
		IAPStorePackagePayload.Instance.BuyProduct (m_Parameter.package.package.productId, m_Parameter.package.id, m_Parameter.package.group_id);
		OnClosePressed ();
	}
	#endregion

	#region Data
	void UpdateUI()
	{
		m_PackagePanel.SetData (m_Parameter.package);
        UpdateData();
	}

    private void ClearData()
    {
        // Destroy only takes effect later in the frame, so each tile is first deactivated and
        // detached to keep it out of the grid's next Reposition.
        foreach (IAPStoreContentRenderer item in m_ItemList.Values)
        {
            item.gameObject.SetActive(false);
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
		m_ItemList.Clear();
    }

	private void UpdateData()
	{
        ClearData();
        IAPPackageInfo info = m_Parameter.package.package;
        IAPRewardInfo rewardInfo = ConfigManager.inst.DB_IAPRewards.Get(info.reward_group_id);
        IAPRewardInfo allianceRewardInfo = ConfigManager.inst.DB_IAPRewards.Get(info.alliance_reward_group);
        // Personal rewards are added before alliance rewards, so for a shared item the tile shows
        // the personal group's count.
        UpdateData(rewardInfo); 
        UpdateData(allianceRewardInfo); 
       
        // Reposition and the scroll reset run once, after both groups have been added.
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
	}

    private void UpdateData(IAPRewardInfo rewardInfo)
    {
        // A missing group, or one without rewards, adds nothing.
        if (rewardInfo == null || rewardInfo.Rewards == null)
        {
            return;
        }
        List<Reward.RewardsValuePair> rewards = rewardInfo.GetRewards();
        rewards.Sort(Compare);

        for (int i = 0; i < rewards.Count; i++)
        {
            Reward.RewardsValuePair rewardsValuePair = rewards[i];
            long internalId = rewardsValuePair.internalID;
            if (m_ItemList.ContainsKey(internalId))
                continue;
            int count = rewardsValuePair.value;

            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
            GameObject newItem = GameObject.Instantiate(m_ItemPrefab) as GameObject;
            newItem.SetActive(true);
            newItem.transform.parent = m_Grid.transform;
            newItem.transform.localScale = Vector3.one;
            IAPStoreContentRenderer newItemRenderer = newItem.GetComponent<IAPStoreContentRenderer>();
            newItemRenderer.SetData(itemStaticInfo, count);

            m_ItemList.Add(internalId, newItemRenderer);
        }
    }

    private static int Compare(Reward.RewardsValuePair x, Reward.RewardsValuePair y)
    {
        ItemStaticInfo itemXInfo = ConfigManager.inst.DB_Items.GetItem(x.internalID);
        ItemStaticInfo itemYInfo = ConfigManager.inst.DB_Items.GetItem(y.internalID);
        // Sorts ascending by Priority: priorities 5 and 2 give 3, so the priority-2 item comes
        // first.
        return itemXInfo.Priority - itemYInfo.Priority;
    }
	#endregion
}
