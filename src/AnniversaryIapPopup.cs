/*
 * Shows one anniversary purchase package before it is bought: its name, gold amount, bonus gold, a
 * discounted local price beside the store's formatted price, and its reward items in a grid. All
 * data comes from the annvIapMainInfo in the Parameter passed to OnShow, so that Parameter must be
 * present. OnBuy reports the start, begins the store purchase and closes the popup at once;
 * OnPurchaseEnd fires later from the purchase completion callback. Reward rows are instantiated
 * fresh and destroyed on hide and before each rebuild.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UI;
using System;

public class AnniversaryIapPopup : Popup
{
    //-------------UI---------------
    public UILabel m_PackageName;
    public UILabel m_GoldCount1;
    public UILabel m_GoldCount2;
    public UILabel m_GoldBonus;
    public UILabel m_Price1;
    public UILabel m_Price2;
    public GameObject m_ItemPrefab;

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;

    public class Parameter : UI.Popup.PopupParameter
    {
        public AnniversaryIapMainInfo annvIapMainInfo;
        public System.Action OnPurchaseBegin;
        public System.Action<long> OnPurchaseEnd;
    }

    /// <summary>
    /// Not cleared on hide, so the purchase completion callback can still read it after the popup
    /// has closed.
    /// </summary>
    private Parameter _parameter;
    private List<IAPStoreContentRenderer> _itemList = new List<IAPStoreContentRenderer>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _parameter = orgParam as Parameter;

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter OrgParam)
    {
        base.OnHide(OrgParam);

        ClearData();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnBuy()
    {
        if (_parameter.OnPurchaseBegin != null)
            _parameter.OnPurchaseBegin();

        IAPStorePackagePayload.Instance.BuySpecialProduct(
            _parameter.annvIapMainInfo.internalId,
            _parameter.annvIapMainInfo.IapPackageInfo.productId,
            _parameter.annvIapMainInfo.name,
            _parameter.annvIapMainInfo.IapGroupName,
            () =>
            {
                if (_parameter.OnPurchaseEnd != null)
                    _parameter.OnPurchaseEnd(_parameter.annvIapMainInfo.internalId);
            });
        // The popup closes right after the purchase begins, without waiting for it to complete.
        OnClosePressed();
    }

    private void UpdateUI()
    {
        IAPPackageInfo iapPackageInfo = _parameter.annvIapMainInfo.IapPackageInfo;
        if (iapPackageInfo != null)
        {
            m_PackageName.text = _parameter.annvIapMainInfo.Name;

            // Both gold labels show the same text.
            UILabel tempLabel = m_GoldCount2;
            string content = ScriptLocalization.Get("id_gold", true) + " +" + Utils.FormatThousands(iapPackageInfo.gold.ToString());
            m_GoldCount1.text = content;
            tempLabel.text = content;

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", Utils.FormatThousands(iapPackageInfo.bonus_gold.ToString()));
            m_GoldBonus.text = ScriptLocalization.GetWithPara("iap_gold_package_contents_value_description", para, true);

            double realPrice = PaymentManager.Instance.GetRealPrice(iapPackageInfo.productId, iapPackageInfo.pay_id);
            // The store price is scaled by the discount percentage, so 2000 with a discount of 80
            // gives 1600; it is printed as the currency code followed by 1600.00 passed through
            // FormatThousands.
            realPrice = realPrice * iapPackageInfo.discount / 100;
            string priceCode = PaymentManager.Instance.GetCurrencyCode(iapPackageInfo.productId, iapPackageInfo.pay_id);
            m_Price1.text = priceCode + Utils.FormatThousands(realPrice.ToString("f2"));
            // No discount is applied to this label's price here.
            m_Price2.text = PaymentManager.Instance.GetFormattedPrice(iapPackageInfo.productId, iapPackageInfo.pay_id);
        }

        // Reward rows are rebuilt even when IapPackageInfo is missing; in that case the grid is
        // left empty.
        UpdateData();
    }

    private void ClearData()
    {
        foreach (IAPStoreContentRenderer item in _itemList)
        {
            item.gameObject.SetActive(false);
            // Detached before Destroy, which only takes effect at the end of the frame, so the
            // grid's next Reposition no longer counts these rows.
            item.transform.parent = null;
            UnityEngine.Object.Destroy(item.gameObject);
        }

        _itemList.Clear();
    }

    private void UpdateData()
    {
        ClearData();

        if (_parameter.annvIapMainInfo.IapPackageInfo != null)
        {
            IAPRewardInfo itemGroup = ConfigManager.inst.DB_IAPRewards.Get(_parameter.annvIapMainInfo.IapPackageInfo.reward_group_id);
            UpdateData(itemGroup);
        }

        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    private void UpdateData(IAPRewardInfo rewardInfo)
    {
        if (rewardInfo == null || rewardInfo.Rewards == null)
            return;

        List<Reward.RewardsValuePair> rewards = rewardInfo.GetRewards();

        // Sorted by item Priority, lowest first.
        rewards.Sort(Compare);

        for (int i = 0; i < rewards.Count; i++)
        {
            Reward.RewardsValuePair reward = rewards[i];
            long internalId = reward.internalID;
            int num = reward.value;

            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(internalId);

            GameObject childItem = Instantiate(m_ItemPrefab) as GameObject;
            childItem.SetActive(true);
            childItem.transform.parent = m_Grid.transform;
            childItem.transform.localScale = Vector3.one;

            IAPStoreContentRenderer itemData = childItem.GetComponent<IAPStoreContentRenderer>();
            itemData.SetData(item, num);
            _itemList.Add(itemData);
        }
    }

    private static int Compare(Reward.RewardsValuePair x, Reward.RewardsValuePair y)
    {
        // Every reward id must resolve in the item table, because Priority is read without a null
        // check.
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(x.internalID);
        ItemStaticInfo info2 = ConfigManager.inst.DB_Items.GetItem(y.internalID);
        // Sorts in ascending order: priorities 3 and 5 give -2, so x comes first.
        return info.Priority - info2.Priority;
    }
}
