/*
 * Shown after an IAP purchase, it displays the gold granted, a poster image and the package's
 * reward tiles, and offers to buy again. When annvIapMainInfo is set, the gold, poster and rewards
 * come from that anniversary entry instead of the store package. isCrossLevel hides both the
 * buy-again button and the remaining-count label. UpdateData rebuilds the tiles from scratch each
 * time, and closing destroys them.
 */
using DB;
using UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPBuySuccessPopup : UI.Popup
{
	public class Parameter : UI.Popup.PopupParameter
	{
		public IAPStorePackage package;
        public bool isCrossLevel;
        public AnniversaryIapMainInfo annvIapMainInfo;
	}

	public UITexture m_Post;
    public UILabel m_GoldCount;
    public GameObject m_ItemPrefab;
	public UIScrollView m_ScrollView;
	public UIGrid m_Grid;

    public UIButton m_buyButton;
    public UILabel m_leftCount;
    public UILabel m_buyLable;
    
	Parameter m_Parameter;
	Dictionary<long, IAPStoreContentRenderer> m_ItemList = new Dictionary<long, IAPStoreContentRenderer>();

    #region Override from Dialog and Popup
    public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
        // If the parameter is of another type, the as cast leaves m_Parameter null.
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

    public void OnBuyButtonPressed()
    {
        OnClosePressed();
        // Closes first, then buys; the purchase arguments are read from m_Parameter, which closing
        // does not clear.
        IAPStorePackagePayload.Instance.BuyProduct(m_Parameter.package.package.productId, m_Parameter.package.package.id, m_Parameter.package.group.id);
    }

	#endregion

	#region Data
	void UpdateUI()
	{
        if(m_Parameter.annvIapMainInfo!=null)
        {
            // With an anniversary entry but no IapPackageInfo, the gold and poster are left as
            // they were.
            if (m_Parameter.annvIapMainInfo.IapPackageInfo != null)
            {
                m_GoldCount.text = I2.Loc.ScriptLocalization.Get("Gold", true) + " +" + Utils.FormatThousands(m_Parameter.annvIapMainInfo.IapPackageInfo.gold.ToString());
                BuilderFactory.Instance.HandyBuild(m_Post, m_Parameter.annvIapMainInfo.IconPath, null);
            }

        }
        else{
                m_GoldCount.text = I2.Loc.ScriptLocalization.Get("Gold", true) + " +" + Utils.FormatThousands(m_Parameter.package.package.gold.ToString());
                BuilderFactory.Instance.HandyBuild(m_Post, m_Parameter.package.group.GraphPath, null);
                // Only the store-package path sets the button caption and the remaining count; the
                // anniversary path leaves them untouched.
                m_buyLable.text = Utils.XLAT("id_package_buy_again");
                if (m_Parameter.isCrossLevel)
                {
                    m_leftCount.gameObject.SetActive(false);
                }
                else
                {
                    m_leftCount.gameObject.SetActive(true);
                    // The localized text is a format string whose {0} receives LeftPurchaseCount.
                    m_leftCount.text = string.Format( I2.Loc.ScriptLocalization.Get("iap_gold_num_remaining", true), m_Parameter.package.LeftPurchaseCount);
                }
        }
            // Runs on both paths, and the button's enabled state always follows the store
            // package's LeftPurchaseCount.
            if (m_Parameter.isCrossLevel)
            {
                m_buyButton.gameObject.SetActive(false);
            }
            else
            {
                m_buyButton.gameObject.SetActive(true);
                // Buying again is allowed only while purchases remain; a count of 0 disables the
                // button.
                if(m_Parameter.package.LeftPurchaseCount > 0)
                {
                    m_buyButton.isEnabled = true;
                }
                else
                {
                    m_buyButton.isEnabled = false;
                }
            }
		
		UpdateData ();
	}

    private void ClearData()
    {
        // Tiles are detached before Destroy, which only takes effect later in the frame, so the
        // Reposition in the same UpdateData no longer sees them.
        foreach (IAPStoreContentRenderer item in m_ItemList.Values)
        {
            item.transform.parent = null;
            Destroy(item.gameObject);
        }
        m_ItemList.Clear();
    }

	private void UpdateData()
	{
        ClearData();
        IAPPackageInfo info = null;
        if(m_Parameter.annvIapMainInfo!=null)
        {
            info=m_Parameter.annvIapMainInfo.IapPackageInfo;
        }
        else{
        
           info = m_Parameter.package.package;
        }
            // With no package info both groups are null and no tiles are made, but the grid is
            // still repositioned.
            IAPRewardInfo rewardInfo = info == null ? null : ConfigManager.inst.DB_IAPRewards.Get(info.reward_group_id);
            IAPRewardInfo allianceRewardInfo = info == null ? null : ConfigManager.inst.DB_IAPRewards.Get(info.alliance_reward_group);
            UpdateData(rewardInfo); 
            UpdateData(allianceRewardInfo); 
       
        m_Grid.Reposition();
		m_ScrollView.ResetPosition ();
    }

    private void UpdateData(IAPRewardInfo rewardInfo)
    {
        if (rewardInfo == null)
        {
            return;
        }
        List<Reward.RewardsValuePair> rewards = rewardInfo.GetRewards();
        // Sorted ascending by item Priority through Compare.
        rewards.Sort(Compare);
        
        for (int i = 0; i < rewards.Count; i++)
        {
            Reward.RewardsValuePair rewardsValuePair = rewards[i];
            long internalId = rewardsValuePair.internalID;
            if (m_ItemList.ContainsKey(internalId))
                continue;
            int v1 = rewardsValuePair.value;
            int count = v1;
            
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
            GameObject newItem = GameObject.Instantiate(m_ItemPrefab) as GameObject;
            newItem.SetActive(true);
            newItem.transform.parent = m_Grid.transform;
            newItem.transform.localScale = Vector3.one;
            IAPStoreContentRenderer newItemRenderer = newItem.GetComponent<IAPStoreContentRenderer>();
            newItemRenderer.SetData(itemStaticInfo, count);
            
            // An item already listed from the other group is skipped above.
            m_ItemList.Add(internalId, newItemRenderer);
        }
    }

    private static int Compare(Reward.RewardsValuePair x, Reward.RewardsValuePair y)
    {
        ItemStaticInfo itemXInfo = ConfigManager.inst.DB_Items.GetItem(x.internalID);
        ItemStaticInfo itemYInfo = ConfigManager.inst.DB_Items.GetItem(y.internalID);
        // Returns the priority difference: 5 against 2 gives 3, which places the priority-2 item
        // first.
        return itemXInfo.Priority - itemYInfo.Priority;
    }

	#endregion
}
