/*
 * Dialog presenting one recommended IAP package. It fills the package panel and lists reward tiles
 * from the personal and alliance reward groups, sorted by item priority. It also sets the title
 * from the group name and shows the more-packages button when the payload reports "1". Buying
 * closes the dialog, and the purchase callback then shows the next recommended package by policy.
 */
using UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPRecommendedPackageDialog : UI.Dialog
{
	public class Parameter : UI.Dialog.DialogParameter
	{
		public IAPStorePackage package;
	}

	public GameObject m_ItemPrefab;
    public IAPStorePackagePanel m_Panel;
	public UIGrid m_Grid;
	public UIScrollView m_ScrollView;

    public UILabel title;

    public GameObject m_morebtn;

	private IAPStorePackage m_StorePackage;
    /// <summary>
    /// A plain list with no check for repeats, so an item found in both reward groups gets one tile
    /// per group.
    /// </summary>
    private List<IAPStoreContentRenderer> m_ItemList = new List<IAPStoreContentRenderer>();

    #region Override from Dialog and Popup
    public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		Parameter param = orgParam as Parameter;
		m_StorePackage = param.package;
		UpdateUI ();
	}

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // OnShow may run before any package is set; it then reads the parameter as OnOpen does.
        // Both call UpdateUI, which clears first, so running both does not duplicate tiles.
        if (m_StorePackage == null)
        {
            Parameter param = orgParam as Parameter;
            m_StorePackage = param.package;
        }
        UpdateUI();
    }

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		ClearData ();
	}
	#endregion

	#region Ui Event Handlers
	public void OnCheckOtherPackage()
	{
		OperationTrace.TraceClickGetMoreButton(name);
		UIManager.inst.OpenDlg (UIManager.DialogType.IAPStoreDialog);
	}

	public void OnBuy()
	{
		// The dialog closes before the purchase starts; m_StorePackage stays set, since ClearData
		// only removes tiles.
		UIManager.inst.CloseDlg ();
        IAPStorePackagePayload.Instance.BuyProduct(m_StorePackage.package.productId, m_StorePackage.id, m_StorePackage.group_id, () =>
        {
            Utils.ShowRecommendIAPPackagePopupByPolicy();
        }
            );
	}
	#endregion

	#region Data
	void UpdateUI()
	{
		m_Panel.SetData (m_StorePackage);
		IAPPackageInfo info = m_StorePackage.package;
		// The reward groups are looked up before ClearData, which removes only the previous tiles.
		IAPRewardInfo rewardInfo = ConfigManager.inst.DB_IAPRewards.Get (info.reward_group_id);
		IAPRewardInfo allianceRewardInfo = ConfigManager.inst.DB_IAPRewards.Get (info.alliance_reward_group);
		ClearData ();
        UpdateData(rewardInfo);
        UpdateData(allianceRewardInfo);
        
        // Reposition and the scroll reset follow once both groups are added, so the layout covers
        // every new tile.
        m_Grid.Reposition ();
	    m_ScrollView.ResetPosition ();

        // title text
        title.text = I2.Loc.ScriptLocalization.Get(m_StorePackage.group.name, true);

        // 获得更多
        string show = IAPStorePackagePayload.Instance.GetShowBtnState();
        // Any state other than "1", including null, hides the more-packages button.
        if ("1" == show)
        {
            m_morebtn.SetActive(true);
        }
        else
        {
            m_morebtn.SetActive(false);
        }
	}

    private void UpdateData(IAPRewardInfo rewardInfo)
    {
        // A missing group, or one without rewards, adds no tiles.
        if (rewardInfo == null || rewardInfo.Rewards == null)
        {
            return;
        }
        List<Reward.RewardsValuePair> rewards = rewardInfo.GetRewards ();
        rewards.Sort (Compare);
        
        for (int i = 0; i < rewards.Count; i++)
        {
            Reward.RewardsValuePair rewardsValuePair = rewards[i];
            long internalId = rewardsValuePair.internalID;
            int v1 = rewardsValuePair.value;
            int count = v1;
            
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem (internalId);
            GameObject newItem = GameObject.Instantiate (m_ItemPrefab) as GameObject;
            newItem.SetActive (true);
            newItem.transform.parent = m_Grid.transform;
            newItem.transform.localScale = Vector3.one;
            IAPStoreContentRenderer newItemRenderer = newItem.GetComponent<IAPStoreContentRenderer> ();
            newItemRenderer.SetData (itemStaticInfo, count);
            
            m_ItemList.Add (newItemRenderer);
        }
    }

	private void ClearData()
	{
		foreach (IAPStoreContentRenderer item in m_ItemList)
		{
			// Each tile is deactivated and detached first because Destroy is deferred, which keeps
			// old tiles out of the next Reposition.
			item.gameObject.SetActive(false);
            item.transform.parent = null;
			GameObject.Destroy(item.gameObject);
		}
		m_ItemList.Clear();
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
