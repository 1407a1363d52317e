/*
 * The offer popup builds one column per pack: rewards in rows of three, optional subscriber
 * rewards under a header, a discount, two prices and a buy button that turns into a purchased
 * mark. It rebuilds from the payload's cached data on show and on onPackageDataReady, and clears
 * spawned rows on close. It refetches packs at the UTC day change or when the data has expired.
 * Buying goes through the payload, which reports back through the finish callback and through
 * onPackagePurchased, which plays the reward animation.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using DB;

public class IAPDailyRechargePopup : Popup
{
    /// <summary>
    /// Group name sent with every purchase from this popup.
    /// </summary>
    private const string PackageGroupName = "daily_package";
    private const int PackageRefreshDelay = 2;
    private const string GOOGLE_CHANEL = "google";

    public GameObject itemGroupPrefab;
    public GameObject extralRewardsPrefab;
    /// <summary>
    /// The scroll view, table and discount arrays are indexed by a pack's position in the sorted
    /// list.
    /// </summary>
    public UIScrollView[] scrollViewArray;
    public UITable[] tableArray;
    public UILabel[] discountArrary;
    /// <summary>
    /// Two labels per pack: index i*2 holds the computed discounted price and i*2+1 the store's
    /// formatted price.
    /// </summary>
    public UILabel[]  prices;
    /// <summary>
    /// Indexed by pack type in UpdateButtonState and by position in OnPurchaseBtnClicked; the two
    /// agree while the sorted packs have types 0, 1, 2.
    /// </summary>
    public UIButton[] buyButtons;
    public UILabel title;
    public UILabel megaLabel;
    public UILabel superLabel;
    public UILabel royalLabel;
    public UILabel normalLabel;
    public UILabel subscribeLabel;
    public UIButton subscribeButton;
    public UILabel subscribeDescription;
    public GameObject subsribePanel;
    /// <summary>
    /// Pack chosen by the last buy click; CollectRewards reads it, and ClearData resets it whenever
    /// the view is rebuilt or closed.
    /// </summary>
    private IAPDailyRechargePackage cachedBoughtPackage;
    /// <summary>
    /// Spawned reward rows and header labels, kept so ClearData can destroy them.
    /// </summary>
    List<IAPDailyRewardItemGroupRender> m_ItemList = new List<IAPDailyRewardItemGroupRender>();   
    List<UILabel> m_LableList = new List<UILabel>();
    /// <summary>
    /// Every subscription made here is undone in OnDisable, so a disabled popup receives no events.
    /// </summary>
    void OnEnable()
    {
        SubscriptionSystem.Instance.subscriptionSuccessEvent += OnSubscriptionSuccess;
        IAPDailyRechargePackagePayload.Instance.onPackageDataReady += OnPackageDataReady;
        IAPDailyRechargePackagePayload.Instance.onPackagePurchased += CollectRewards;
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    void OnDisable()
    {
        SubscriptionSystem.Instance.subscriptionSuccessEvent -= OnSubscriptionSuccess;
        IAPDailyRechargePackagePayload.Instance.onPackageDataReady -= OnPackageDataReady;
        IAPDailyRechargePackagePayload.Instance.onPackagePurchased -= CollectRewards;
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }

    void OnSecondEvent(int serverTimestamp)
    {
        // 86398 seconds left is two seconds into the new UTC day, two seconds after the HUD resets
        // at 86400. The bought list is cleared and the pack list refetched, which rebuilds the
        // view through onPackageDataReady.
        if (NetServerTime.inst.TodayLeftTimeUTC() == 86398)
        {
            IAPDailyRechargePackagePayload.Instance.PurchasedPackageState.bought.Clear();
            IAPDailyRechargePackagePayload.Instance.RequestServerData(null, false);
        }

    }

    /// <summary>
    /// Rows are created before the tables lay them out, and the tables lay out before the scroll
    /// views reset, so each scroll view measures the new content.
    /// </summary>
    void UpdateUI()
    {
        UpdatePanelLabels();
        UpdateData();
        RepositionContainers(tableArray);
        RepositionContainers(scrollViewArray);
        UpdateButtonState();
        UpdateSubscriptionState();
    }

    void RepositionContainers(MonoBehaviour[] containers)
    {
        // Array covariance lets the cast test the runtime array type: a UITable[] gets Reposition,
        // a UIScrollView[] gets ResetPosition, and anything else is ignored.
        UITable[] tables = containers as UITable[];

        if (tables != null)
        {
            for (int i = 0; i < tables.Length; ++i)
            {
                tables[i].Reposition();
            }
        }
        else
        {
            UIScrollView[] scrollViews = containers as UIScrollView[];
            if (scrollViews != null)
            {
                for (int i = 0; i < scrollViews.Length; ++i)
                {
                    scrollViews[i].ResetPosition();
                }
            }
        }

    }

    /// <summary>
    /// Clears old rows first. Each pack fills the slot at its index with base rewards and then, on
    /// subscription platforms, a header and the subscriber rewards. The discounted price is the
    /// store price times discount over 100: a price of 9.99 with discount 20 gives 1.998, shown as
    /// 2.00 after the currency code.
    /// </summary>
    public void UpdateData()
    {
        ClearData();

        List<IAPDailyRechargePackage> packages = IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackages();

        for (int i = 0; i < packages.Count; i++)
        {
            IAPDailyPackageRewardsInfo basicPackageInfo = packages[i].rewards;
            UpdateData(basicPackageInfo, tableArray[i], scrollViewArray[i]);
            if (IsCorrectPlatformOrChannel())
            {
                IAPDailyPackageRewardsInfo subscribeInfo = packages[i].sub_rewards;
                UpdateExtralRewardsLabel(tableArray[i], scrollViewArray[i]);
                UpdateData(subscribeInfo, tableArray[i], scrollViewArray[i]);
            }

            discountArrary[i].text = packages[i].discount.ToString() + "%";
            
            double value = PaymentManager.Instance.GetRealPrice(packages[i].productId, packages[i].pay_id);
            value = (value * packages[i].discount) / 100;

            string currency = PaymentManager.Instance.GetCurrencyCode(packages[i].productId, packages[i].pay_id);
            prices[i * 2].text = currency + Utils.FormatThousands(value.ToString("f2"));
            prices[i * 2 + 1].text = PaymentManager.Instance.GetFormattedPrice(packages[i].productId, packages[i].pay_id);
        }
    }

    /// <summary>
    /// Splits the rewards into groups of three, one row each. Seven rewards give rows of 3, 3 and
    /// 1, with the last row coming from the check after the loop.
    /// </summary>
    private void UpdateData(IAPDailyPackageRewardsInfo rewardInfo, UITable table, UIScrollView scrollView)
    { 
        List<Reward.RewardsValuePair> rewardList = rewardInfo.GetRewards();
        List<Reward.RewardsValuePair> infoList = new List<Reward.RewardsValuePair>();
        const int itemCountPerGroup = 3;
        int count = 0;

        for (int i = 0; i < rewardList.Count; ++i)
        {
            Reward.RewardsValuePair info = rewardList[i];
            
            if(((++count) % itemCountPerGroup) == 0)
            {
                infoList.Add(info);
                CreateItemGroup(infoList, table, scrollView);
                infoList.Clear();
            }
            else
            {
                infoList.Add(info);
            }
        }
        
        
        if(infoList.Count > 0)
        {
            CreateItemGroup(infoList, table, scrollView);
        }
    }

    /// <summary>
    /// Parents the new row under the table and resets its scale to one, since setting
    /// transform.parent keeps the world scale; the row is tracked for ClearData.
    /// </summary>
    private void CreateItemGroup(List<Reward.RewardsValuePair> infoList, UITable table, UIScrollView scrollView)
    {
        GameObject item = UnityEngine.Object.Instantiate(itemGroupPrefab) as GameObject;
        item.SetActive(true);
        item.transform.parent = table.transform;
        item.transform.localScale = Vector3.one;

        IAPDailyRewardItemGroupRender render = item.GetComponent<IAPDailyRewardItemGroupRender>();
        render.SeedData(infoList, scrollView);
        m_ItemList.Add(render);
    }

    /// <summary>
    /// The header prefab has the label as a direct child, and ClearData depends on that when it
    /// destroys the label's parent. The header's drag script is pointed at the scroll view, so
    /// dragging the header scrolls the column.
    /// </summary>
    private void UpdateExtralRewardsLabel(UITable table, UIScrollView scrollView)
    {      
        GameObject item = UnityEngine.Object.Instantiate(extralRewardsPrefab) as GameObject;
        item.SetActive(true);
        item.transform.parent = table.transform;
        item.transform.localScale = Vector3.one;

        UILabel label = item.GetComponentInChildren<UILabel>();
        label.text = Utils.XLAT("iap_daily_gift_pack_rewards_description");
        item.GetComponent<UIDragScrollView>().scrollView = scrollView;
        m_LableList.Add(label);
    }
    

    /// <summary>
    /// The pack list is requested only once across openings, through HasRequested. After that it is
    /// refetched when the server time reaches the expiry stored from the last response. Results
    /// arrive through onPackageDataReady.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        if (IAPDailyRechargePackagePayload.Instance.HasRequested == false)
        {
            IAPDailyRechargePackagePayload.Instance.RequestServerData(null , false);
            IAPDailyRechargePackagePayload.Instance.HasRequested = true;
        }

        if (IAPDailyRechargePackagePayload.Instance.Expire != 0 && NetServerTime.inst.ServerTimestamp >= IAPDailyRechargePackagePayload.Instance.Expire)
        {
            IAPDailyRechargePackagePayload.Instance.PurchasedPackageState.bought.Clear();            
            IAPDailyRechargePackagePayload.Instance.RequestServerData(null, false);            
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ClearData();
    }

    /// <summary>
    /// Builds the view from whatever the payload already holds, so the popup can show old or empty
    /// data until a pending request returns.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        UpdateUI();
        Utils.RecordPopupId(ID);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        Utils.SetPopupLevel(ID);
    }

    public void OnPackageDataReady()
    {
        UpdateUI();
    }

    /// <summary>
    /// Rows are detached before Destroy because Destroy takes effect only at the end of the frame,
    /// and a table repositioned in the same frame would still count them. For a header, the label's
    /// parent, which is the prefab root, is detached and destroyed.
    /// </summary>
    void ClearData()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            m_ItemList[i].Release();
            m_ItemList[i].gameObject.SetActive(false);
            m_ItemList[i].transform.parent = null;
            GameObject.Destroy(m_ItemList[i].gameObject);
        }

        m_ItemList.Clear();

        for (int i = 0; i < m_LableList.Count; i++)
        {
            m_LableList[i].gameObject.SetActive(false);
            m_LableList[i].transform.parent.parent = null; 
            GameObject.Destroy(m_LableList[i].transform.parent.gameObject);
        }

        m_LableList.Clear();
        if (cachedBoughtPackage != null)
        {
            cachedBoughtPackage = null;
        }
    }

    private void UpdatePanelLabels()
    {
        title.text = Utils.XLAT("iap_daily_gift_pack_name");
        megaLabel.text = Utils.XLAT("iap_daily_gift_pack_mega_name");
        superLabel.text = Utils.XLAT("iap_daily_gift_pack_super_name");
        royalLabel.text = Utils.XLAT("iap_daily_gift_pack_royal_name");
        normalLabel.text = Utils.XLAT("iap_discount_pack_name");
    }

    private void UpdateSubscriptionState()
    {
        if(IsCorrectPlatformOrChannel())
        {
            subsribePanel.SetActive(true);

            if (SubscriptionSystem.Instance.HasStarted() && SubscriptionSystem.Instance.IsActive())
            {
                subscribeDescription.text = Utils.XLAT("iap_daily_gift_pack_subscribe_success_description");
                subscribeButton.gameObject.SetActive(false);
            }
            else
            {
                subscribeDescription.text = Utils.XLAT("iap_daily_gift_pack_description");
                subscribeLabel.text = Utils.XLAT("id_uppercase_subscribe");
                subscribeButton.gameObject.SetActive(true);
            }
        }
        else
        {
            subsribePanel.SetActive(false);
        }
    }

    /// <summary>
    /// With no packs, every button is disabled. With packs but no bought ids, every button is
    /// enabled. Otherwise each pack's button, picked by its type, is disabled and shows the
    /// purchased mark when its internalID is in the bought list.
    /// </summary>
    private void UpdateButtonState()
    {
        List<IAPDailyRechargePackage> packages = IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackages();
        IAPDialyRechargePackageState state = IAPDailyRechargePackagePayload.Instance.PurchasedPackageState;

        if (packages != null && packages.Count > 0)
        {
            if (state != null && state.bought != null && state.bought.Count > 0)
            {
                for (int index = 0; index < packages.Count; index++)
                {
                    bool isAvailable = false;

                    for (int i = 0; i < state.bought.Count; i++)
                    {
                        long id = 0;
                        // Bought entries are parsed from text to long, as in the payload's
                        // IsActuallyBought, so numeric and string ids both match.
                        DatabaseTools.UpdateData(state.bought[i].ToString(), ref id);

                        if (packages[index].internalID == id)
                        {
                            UpdateButtonState(buyButtons[packages[index].type], false);
                            isAvailable = true;
                            break;
                        }
                    }

                    if (isAvailable == false)
                    {
                        UpdateButtonState(buyButtons[packages[index].type], true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < buyButtons.Length; ++i)
                {
                    UpdateButtonState(buyButtons[i], true);
                }
            }
        }
        else
        {
            // Disabled without toggling the Prices and Complete children, so they keep showing
            // what they showed before.
            for (int i = 0; i < buyButtons.Length; ++i)
            {
                buyButtons[i].isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Shows Prices on an enabled button and Complete on a disabled one. The purchased text is set
    /// only when Complete ends up active in the hierarchy, so not when the button itself is
    /// inactive.
    /// </summary>
    private void UpdateButtonState(UIButton button, bool enabled)
    {
        if (null != button)
        {
            button.isEnabled = enabled;
            button.transform.FindChild("Prices").gameObject.SetActive(enabled);
            button.transform.FindChild("Complete").gameObject.SetActive(!enabled);
            if (button.transform.FindChild("Complete").gameObject.activeInHierarchy)
            {
                UILabel label = button.transform.FindChild("Complete").gameObject.GetComponent<UILabel>();
                label.text = Utils.XLAT("id_purchased");
            }
        }
    }

    /// <summary>
    /// True only when subscriptions are open and the build is on the Google channel, a build where
    /// IsMJ1Define holds, iPhone, or the Mac or Windows editor. The same rule decides in the
    /// package whether sub_rewards is decoded.
    /// </summary>
    private bool IsCorrectPlatformOrChannel()
    {
        bool ret = false;

        if (SubscriptionSystem.Instance.OpenSubscribe)
        {
            if (CustomDefine.GetChannel() == GOOGLE_CHANEL ||
                    CustomDefine.IsMJ1Define() ||
                    Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXEditor ||
                    Application.platform == RuntimePlatform.WindowsEditor)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// Each reward key is parsed as an item id and looked up in the item table; its count and icon
    /// go into the animator's list.
    /// </summary>
    void CollectReward(IAPDailyPackageRewardsInfo rewardInfo)
    {
        var rewardEnumerator = rewardInfo.Rewards.GetEnumerator();
        while (rewardEnumerator.MoveNext())
        {
            long id = 0;
            DatabaseTools.UpdateData(rewardEnumerator.Current.Key, ref id);

            int amount = rewardEnumerator.Current.Value;

            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(id);
            ItemRewardInfo.Data item = new ItemRewardInfo.Data();

            item.count = amount;
            item.icon = itemStaticInfo.ImagePath;

            RewardsCollectionAnimator.Instance.items.Add(item);
        }
    }

    /// <summary>
    /// Runs on onPackagePurchased. The sound always plays and the animator list is always cleared,
    /// but items are collected and animated only when a pack was clicked. Subscriber rewards are
    /// added only on a subscription platform with an active subscription.
    /// </summary>
    void CollectRewards()
    {
        AudioManager.Instance.StopAndPlaySound("sfx_ui_signin");
        RewardsCollectionAnimator.Instance.Clear();
        if(cachedBoughtPackage != null)
        {
            if(cachedBoughtPackage.rewards != null)
            {
                CollectReward(cachedBoughtPackage.rewards);
            }

            if (IsCorrectPlatformOrChannel())
            {
                if (cachedBoughtPackage.sub_rewards != null)
                {
                    if (SubscriptionSystem.Instance.HasStarted() && SubscriptionSystem.Instance.IsActive())
                    {
                        CollectReward(cachedBoughtPackage.sub_rewards);
                    }
                }
            }

            RewardsCollectionAnimator.Instance.CollectItems(true);
        }
    }

    void OnSubscriptionSuccess()
    {
        UpdateSubscriptionState();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.CloseTopPopup();
    }

    /// <summary>
    /// With exactly two popups recorded, all of them are closed, and this popup is reopened under
    /// the subscribe popup; otherwise the subscribe popup opens on top. The while loop ends only if
    /// ClosePopup removes the closed id from popupIDs.
    /// </summary>
    public void OnSubscribeBtnPressed()
    {
        List<int> opening = IAPDailyRechargePackagePayload.Instance.popupIDs;
        bool needReopen = false;
        if(opening.Count == 2)
        {
            while(opening.Count > 0)
            {
                UIManager.inst.ClosePopup(opening[0]);
            }
            needReopen = true;
        }
        if (needReopen)
        {
            UIManager.inst.OpenPopup("IAP/IAPDailyRechargePopup", null);
            UIManager.inst.OpenPopup("SubscibePopup", null);
        }
        else
        {
            UIManager.inst.OpenPopup("SubscibePopup", null);
        }
            
    }

    /// <summary>
    /// BuyThroughDailyPackage is set before the button is matched, even when no button matches. The
    /// clicked button's position selects the pack at the same position, which is cached here and in
    /// the payload for the reward animation. The pack's internalID is sent as the package id, and
    /// the finish callback refreshes the buttons.
    /// </summary>
    public void OnPurchaseBtnClicked(GameObject go)
    {
        List<IAPDailyRechargePackage> packages = IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackages();
        IAPDailyRechargePackagePayload.Instance.BuyThroughDailyPackage = true;
        int index = -1;

        for(int i=0; i<buyButtons.Length; i++)
        {
            if(buyButtons[i].gameObject == go)
            {
                index = i;
                break;
            }
        }

        if (index != -1)
        {
            cachedBoughtPackage = packages[index];
            IAPDailyRechargePackagePayload.Instance.CachedPurchasedPackage = cachedBoughtPackage;
            IAPDailyRechargePackagePayload.Instance.BuyProduct(packages[index].productId, packages[index].internalID.ToString(), PackageGroupName,
                () =>
                {
                    UpdateButtonState();
                }
            );
        }        
    }


}
