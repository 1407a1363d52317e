/*
 * Shows the recharge-rebate event dialog, with every value read from the RebateByRechargePayload
 * singleton. The dialog shows the recharged total, a countdown, a progress bar with up to five
 * chest nodes covering a window of reward tiers, and a table row for every tier. On show it
 * subscribes to the per-second tick, which updates the countdown and closes the dialog at zero,
 * and to payload changes, which rebuild everything. Collecting from a row redraws only the bar and
 * the chests. Rows are pooled, while chests are instantiated and destroyed on every refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class RebateByRechargeDlg : Dialog
{
    /// <summary>
    /// Maximum number of chest nodes on the bar. The bar is divided into sixths, so five full nodes
    /// fill at most 5/6 of it.
    /// </summary>
    private const int ProgressSliderCount = 5;

    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    public UILabel timeDur;
    public UILabel rechargedAmount;
    public UILabel progressStartValue;
    public UITexture rebateNpcTexture;
    public GameObject progressSliderContainer;
    public UIProgressBar progressSlider;
    public RebateChestInfo chestPrefab;

    private List<RebateChestInfo> chests = new List<RebateChestInfo>();
    private Dictionary<int, RebateRewardsSlotItemRenderer> itemDict = new Dictionary<int, RebateRewardsSlotItemRenderer>();
    private GameObjectPool itemPool = new GameObjectPool();

    private void Start()
    {
        UIViewport v = this.GetComponentInChildren<UIViewport>();
        if (null != v)
        {
            // Points the viewport at the UI 2D camera.
            v.sourceCamera = UIManager.inst.ui2DCamera;
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        itemPool.Initialize(itemPrefab, itemRoot);
        AddEventHandler();
        // Fills the countdown immediately instead of waiting for the first tick.
        OnSecondEventHandler(0);
        ShowNPC();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        RemoveEventHandler();
        ClearData();
    }

    private void ShowNPC()
    {
        BuilderFactory.Instance.HandyBuild(rebateNpcTexture, "Texture/GUI_Textures/Recharge_NPC", null);
    }

    private void UpdateUI()
    {
        string amountStr = Utils.FormatThousands(RebateByRechargePayload.Instance.RechargedAmount.ToString());
        // The amount is wrapped in an NGUI colour tag so it renders gold inside the localized
        // sentence.
        rechargedAmount.text = string.Format(Utils.XLAT("event_topup_rewards_already_topup_num"), "[FFD700]" + amountStr + "[-]");

        ClearData();
        ShowProgressSlider();
        ShowProgressNodeContent();
        ShowRebateRewardContent();
    }

    /// <summary>
    /// The startTargetAmount is the amount of progress bar from.
    /// </summary>
    private long GetStartRebateTargetAmount()
    {
        List<RebateByRechargeRewards> rList = RebateByRechargePayload.Instance.RebateRewardsList;
        int index = GetRebateStartIndex();
        // Returns the target of the tier just before the window, or 0 when the window starts at
        // the first tier. Example: with a window start of 5, the bar's start label shows
        // rList[4].TargetRechargeAmount.
        long amount = index > 0 ? rList[index - 1].TargetRechargeAmount : 0;
        return amount;
    }

    /// <summary>
    /// Picks the first tier shown on the bar. With five tiers or fewer it is always 0. Otherwise it
    /// finds the first uncollected tier i and snaps to the page of five containing it, unless that
    /// page would be the last, partial one. In that case it aligns to the last five tiers, so five
    /// nodes are always shown. Example with 12 tiers: i=3 gives 0; i=7 gives 5 (7/5=1 &lt; 11/5=2);
    /// i=11 gives 12-5=7. If every tier is collected, the result is 7.
    /// </summary>
    private int GetRebateStartIndex()
    {
        List<RebateByRechargeRewards> rList = RebateByRechargePayload.Instance.RebateRewardsList;
        int mod = GetProgressNodeCount();

        if (rList.Count <= mod)
        {
            return 0;
        }

        for (int i = 0; i < rList.Count; i++)
        {
            if (!rList[i].Rebated)
            {
                int index = i / mod;
                if (index == 0 || i / ProgressSliderCount < (rList.Count - 1) / ProgressSliderCount)
                {
                    return index * ProgressSliderCount;
                }

                return rList.Count - ProgressSliderCount;
            }
        }
        return rList.Count - ProgressSliderCount;
    }

    private int GetProgressNodeCount()
    {
        return Mathf.Min(RebateByRechargePayload.Instance.RebateRewardsList.Count, ProgressSliderCount);
    }

    private void ShowProgressNodeContent()
    {
        ClearChestData();
        progressStartValue.text = Utils.FormatThousands(GetStartRebateTargetAmount().ToString());
        List<RebateByRechargeRewards> rebateRewardsList = RebateByRechargePayload.Instance.RebateRewardsList;
        // Node i is placed at i/6 of the foreground width from its local x. Example: a width of
        // 600 gives offsets 0, 100, 200, 300 and 400.
        int width = progressSlider.foregroundWidget.width;
        Vector3 pos = progressSlider.foregroundWidget.transform.localPosition;
        int count = GetProgressNodeCount();
        int i = 0;
        int index = GetRebateStartIndex();
        while (i < count)
        {
            // Chests are fresh instances under the bar container. ClearChestData destroys the
            // previous ones first.
            GameObject go = NGUITools.AddChild(progressSliderContainer, this.chestPrefab.gameObject);
            NGUITools.SetActive(go, true);
            float posx = pos.x + i * width / 6f;
            go.transform.localPosition = new Vector3(posx, this.chestPrefab.transform.localPosition.y);
            RebateChestInfo chest = go.GetComponent<RebateChestInfo>();
            chest.SetData(rebateRewardsList[index]);
            chests.Add(chest);
            ++i;
            ++index;
        }
    }

    private void ShowProgressSlider()
    {
        List<RebateByRechargeRewards> rList = RebateByRechargePayload.Instance.RebateRewardsList;
        float rate = 0;
        int mod = GetProgressNodeCount();
        long rechargedAmount = RebateByRechargePayload.Instance.RechargedAmount;
        int index = GetRebateStartIndex();

        // Walks the tiers in the window. Each reached tier sets the bar to (i+1)/6. The first
        // unreached tier adds the fraction of its own span and stops. Example: targets 100, 300,
        // 600 with 400 recharged give 1/6, then 2/6, then (1/6)(100/300 + 2) ≈ 0.389. With an
        // empty list the loop does not run and the bar keeps its value.
        for (int i = 0; i < mod && index >= 0; i++, index++)
        {
            if (index >= rList.Count)
            {
                continue;
            }

            RebateByRechargeRewards r = rList[index];
            if (rechargedAmount < r.TargetRechargeAmount)
            {
                long target = index > 0 ? (r.TargetRechargeAmount - rList[index - 1].TargetRechargeAmount) : r.TargetRechargeAmount;
                long amount = index > 0 ? (rechargedAmount - rList[index - 1].TargetRechargeAmount) : rechargedAmount;
                // A zero-width step stops the walk and keeps the value from the previous tier.
                if (target == 0)
                    break;
                rate = (float)amount / target;
                rate = (1.0f / 6f) * (rate + i);
                progressSlider.value = rate;
                break;
            }
            else
            {
                rate = (i + 1) / 6f;
                progressSlider.value = rate;
            }
        }
    }

    private void ShowRebateRewardContent()
    {
        List<RebateByRechargeRewards> list = RebateByRechargePayload.Instance.RebateRewardsList;
        for (int i = 0; i < list.Count; ++i)
        {
            RebateRewardsSlotItemRenderer itemRenderer = CreateItemRenderer(list[i]);
            itemDict.Add(i, itemRenderer);
        }
        Reposition();
    }

    private void OnRebateRewardsDataChanged()
    {
        UpdateUI();
    }

    private RebateRewardsSlotItemRenderer CreateItemRenderer(RebateByRechargeRewards rebateRewards)
    {
        GameObject go = itemPool.AddChild(table.gameObject);
        go.SetActive(true);
        RebateRewardsSlotItemRenderer slotRenderer = go.GetComponent<RebateRewardsSlotItemRenderer>();
        slotRenderer.SetData(rebateRewards);
        // Removing the handler before adding it keeps a reused pooled row from receiving the
        // callback twice.
        slotRenderer.OnCollectHandler -= OnCollectHandler;
        slotRenderer.OnCollectHandler += OnCollectHandler;
        slotRenderer.OnItemClickHandler -= OnRewardItemClickHandler;
        slotRenderer.OnItemClickHandler += OnRewardItemClickHandler;
        return slotRenderer;
    }

    private void OnCollectHandler()
    {
        ShowProgressSlider();
        ShowProgressNodeContent();
    }

    private void OnRewardItemClickHandler()
    {
        foreach (var item in itemDict)
        {
            // Hides the tip panel of every row, the parent of each row's tipName.
            NGUITools.SetActive(item.Value.tipName.transform.parent.gameObject, false);
        }
    }

    private void ClearData()
    {
        foreach (var item in itemDict)
        {
            GameObject go = item.Value.gameObject;
            go.SetActive(false);
            itemPool.Release(go);
        }
        itemDict.Clear();
        itemPool.Clear();

        ClearChestData();
    }

    private void ClearChestData()
    {
        for (int i = 0; i < chests.Count; ++i)
        {
            chests[i].gameObject.SetActive(false);
            // Unity's Destroy is deferred to the end of the frame. Detaching first removes the
            // chest from the container at once, so new chests added in the same refresh do not sit
            // beside doomed ones.
            chests[i].transform.parent = null;
            Destroy(chests[i].gameObject);
        }
        chests.Clear();
    }

    private void Reposition()
    {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();

        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondEventHandler;
        RebateByRechargePayload.Instance.OnRebateDataChanged -= OnRebateRewardsDataChanged;
        RebateByRechargePayload.Instance.OnRebateDataChanged += OnRebateRewardsDataChanged;
    }

    private void RemoveEventHandler()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEventHandler;
        }

        RebateByRechargePayload.Instance.OnRebateDataChanged -= OnRebateRewardsDataChanged;
    }

    private void OnSecondEventHandler(int time)
    {
        // Seconds left, computed as the event end minus the server time.
        long s = RebateByRechargePayload.Instance.EndTime - NetServerTime.inst.ServerTimestamp;
        // {0} is filled with an empty string, so the localized text's own placeholder {1} receives
        // the formatted time.
        string str = string.Format("{0}" + Utils.XLAT("event_finishes_num"), string.Empty, Utils.FormatTime(s, true, false, true));

        timeDur.text = str;

        if (s <= 0)
        {
            UIManager.inst.CloseDlg();
        }
    }
}
