/*
 * Drives the kingdom task dialog, where the whole kingdom's score fills one progress bar split
 * into reward phases. OnShow finds the festival entry for the task, builds one marker per phase
 * along the bar, sets the bar from the score and opens on the phase most worth showing. Clicking a
 * marker shows that phase's items, buff and claim button. A per-second tick updates the start or
 * end countdown. The activity manager's claim event plays the item animation and refreshes the
 * markers and the selected phase. targetItemList and RewardInfoList must stay in the same order,
 * since several methods index one by the other.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using DB;
using UI;

public class KingdomTaskDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
    }

    #region Enum
    /// <summary>
    /// Where server time falls against the festival's start and end, as decided by GetState.
    /// </summary>
    public enum KingdomTaskState
    {
        Before,
        Opening,
        After,
    }
    #endregion

    #region Class
    /// <summary>
    /// Groups the scene references so they serialize as one block on the dialog.
    /// </summary>
    [Serializable]
    private class Panel
    {
        public const string TEX_NPC_PATH = "Texture/STATIC_TEXTURE/tutorial_npc_06";

        //Common
        public UIButton ButtonClose;
        public UIButton ButtonBack;
        public UIButton ButtonHelp;
        public UIButton ButtonPlot;

        public UILabel LabelTip;
        public UILabel LabelTime;

        //Progress
        public UILabel LabelProgress;
        public UISlider SliderProgress;
        public KingdomTaskTargetItem TargetItemTemplate;
        public UIWidget widgetThumbParent;

        public UIScrollView ScrollViewTarget;
        public UISprite SpriteLeftArrow;
        public UISprite SpriteRightArrow;

        //Target
        public UILabel LabelPhaseTarget;
        public UIScrollView ScrollViewRewards;
        public UIGrid GridRewards;
        public ItemIconRenderer RewardTemplate;
        public Icon IconKingdomBuff;
        public UIButton ButtonClaim;
        public UISprite ButtonClaimFake;

        public float ProgressInflateRatio;

        //NPC图片
        public UITexture TexNPC;
    }
    #endregion

    /// <summary>
    /// Pixel tolerance for RefreshArrows: a view resting within 10 of an edge counts as at that
    /// edge.
    /// </summary>
    private const float Epsilon = 10f;

    private ActivityManager.FestivalActivityData festivalData;

    private KingdomTaskData kingdomTaskData;

    /// <summary>
    /// Index i holds the marker for RewardInfoList[i], which is phase i + 1.
    /// </summary>
    private List<KingdomTaskTargetItem> targetItemList = new List<KingdomTaskTargetItem>();

    /// <summary>
    /// Reward icons on screen; each came from rewardItemPool and goes back to it on the next
    /// UpdateRewards or on hide.
    /// </summary>
    private List<ItemIconRenderer> itemIconList = new List<ItemIconRenderer>();

    private GameObjectPool rewardItemPool = new GameObjectPool();

    [SerializeField]
    private Panel panel;

    #region Override
    private void Start()
    {
        // Points the child viewport, if there is one, at the 2D UI camera.
        var uiViewport = GetComponentInChildren<UIViewport>();

        if (null != uiViewport)
        {
            uiViewport.sourceCamera = UIManager.inst.ui2DCamera;
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        //加载模型
        BuilderFactory.Instance.HandyBuild(panel.TexNPC, Panel.TEX_NPC_PATH, null, true, true);

        //数据初始化
        var data = ConfigManager.inst.DB_FestivalActives.GetDataByType("kingdom_task");

        // If several festivals match, the last one wins. A match must exist, since the heartbeat
        // reads its start and end times.
        foreach (var festival in ActivityManager.Intance.festivals)
        {
            if (festival.activityId == data.internalId)
            {
                festivalData = festival;
            }
        }

        kingdomTaskData = ActivityManager.Intance.kingdomTask;

        //更新有关数据
        string strTip = Utils.XLAT("event_kingdom_task_goal_description", "0", PlayerData.inst.userData.world_id.ToString());
        panel.LabelTip.text = strTip;

        // Order matters here. UpdateProgress creates the markers that UpdateProgressNotify and
        // UpdateCurrentRewards index into, and the pool must be initialized before
        // UpdateCurrentRewards takes icons from it.
        UpdateProgress();
        UpdateProgressNotify();

        rewardItemPool.Initialize(panel.RewardTemplate.gameObject, panel.GridRewards.gameObject);

        UpdateCurrentRewards();

        //设定按钮事件
        UIEventListener.Get(panel.ButtonPlot.gameObject).onClick = (GameObject go) =>
        {
            UIManager.inst.OpenPopup("KingdomTask/KingdomTaskPlotPopup", null);
        };

        Oscillator.Instance.secondEvent += OnHeartBeat;
        ActivityManager.Intance.OnKingdomTaskClaimReward += HandleClaimReward;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        ActivityManager.Intance.OnKingdomTaskClaimReward -= HandleClaimReward;

        UIEventListener.Get(panel.ButtonPlot.gameObject).onClick = null;
        UIEventListener.Get(panel.ButtonClaim.gameObject).onClick = null;
        UIEventListener.Get(panel.ButtonClaimFake.gameObject).onClick = null;

        Oscillator.Instance.secondEvent -= OnHeartBeat;

        // Icons go back to the pool before the pool itself is cleared.
        for (int i = 0; i < itemIconList.Count; ++i)
        {
            ItemIconRenderer item = itemIconList[i];
            rewardItemPool.Release(item.gameObject);
        }
        rewardItemPool.Clear();

        itemIconList.Clear();

        // The buff delegates are only assigned when the shown phase has a buff, so they are
        // cleared only while the icon is active.
        if (panel.IconKingdomBuff.gameObject.activeSelf)
        {
            panel.IconKingdomBuff.OnIconClickDelegate = null;
            panel.IconKingdomBuff.OnIconPressDelegate = null;
            panel.IconKingdomBuff.OnIconRelaseDelegate = null;
        }

        for (int i = 0; i < targetItemList.Count; ++i)
        {
            GameObject.Destroy(targetItemList[i].gameObject);
        }
        targetItemList.Clear();
    }

    private void Update()
    {
        // This covers dragging; momentum scrolling is covered by onMomentumMove, set in
        // UpdateProgress.
        if (panel.ScrollViewTarget.isDragging)
        {
            RefreshArrows();
        }
    }
    #endregion

    #region Heartbeat
    private void OnHeartBeat(int second)
    {
        // Countdowns subtract the current server timestamp from the festival's start or end time.
        KingdomTaskState state = GetState();

        if (state == KingdomTaskState.Before)
        {
            string strStartValue = Utils.FormatTime(festivalData.startTime - NetServerTime.inst.ServerTimestamp, true, false, true);
            string strStart = Utils.XLAT("event_starts_num", "1", strStartValue);
            panel.LabelTime.text = strStart;
        }
        else if (state == KingdomTaskState.Opening)
        {
            string strEndValue = Utils.FormatTime(festivalData.endTime - NetServerTime.inst.ServerTimestamp, true, false, true);
            string strEnd = Utils.XLAT("event_finishes_num", "1", strEndValue);
            panel.LabelTime.text = strEnd;
        }
        else
        {
            panel.LabelTime.text = string.Empty;
        }
    }
    #endregion

    #region Event Handle
    private void OnScrollViewMoving()
    {
        RefreshArrows();
    }

    /// <summary>
    /// 回复了请求奖励 刷新显示内容
    /// Just Refresh Current showing data (can not refresh all datas)
    /// </summary>
    private void HandleClaimReward()
    {
        // Plays the items that the last UpdateRewards put in the animator, which are the phase on
        // screen. It then rebuilds the marker flags and the selected phase from the updated task
        // data.
        RewardsCollectionAnimator.Instance.CollectItems(false);

        UpdateProgressNotify();
        UpdateCurrentRewards();
    }
    #endregion

    #region Update UI
    private void UpdateProgress()
    {
        //显示进度标签
        panel.LabelProgress.text = Utils.XLAT("event_kingdom_task_schedule_status", "0", kingdomTaskData.progress);

        var rewardInfoList = kingdomTaskData.RewardInfoList;

        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            var rewardInfo = rewardInfoList[i];

            // Phase numbers shown to players start at 1.
            int phase = i + 1;
            //计算目标点比例
            float ratio = phase * 1.0f / rewardInfoList.Count;
            //生产点
            var targetItem = GameObject.Instantiate(panel.TargetItemTemplate.gameObject).GetComponent<KingdomTaskTargetItem>();
            targetItem.gameObject.SetActive(true);

            targetItem.transform.parent = panel.widgetThumbParent.transform;
            // Markers are spaced evenly. With 4 phases and an 800-wide parent they sit at x = 200,
            // 400, 600 and 800. GetProgress uses the same fractions, so the bar reaches a marker
            // exactly when its score is met.
            targetItem.transform.localPosition = Vector3.right * panel.widgetThumbParent.width * ratio;
            targetItem.transform.localScale = Vector3.one;

            targetItem.SetData(rewardInfo, phase);

            UIEventListener.Get(targetItem.ButtonSprite.gameObject).onClick = (go) =>
            {
                // Relies on ButtonSprite being a direct child of the marker.
                var target = go.transform.parent.GetComponent<KingdomTaskTargetItem>();

                UpdateRewards(target.RewardInfo, target.Phase);

                target.Select();
            };

            targetItemList.Add(targetItem);
        }
        //隐藏原始子目标
        panel.TargetItemTemplate.gameObject.SetActive(false);

        //设定不同时段的位置比例
        float progressRatio = GetProgress(kingdomTaskData.progress, rewardInfoList);
        panel.SliderProgress.value = progressRatio;

        panel.ScrollViewTarget.onMomentumMove = OnScrollViewMoving;
    }

    private void UpdateProgressNotify()
    {
        var rewardInfoList = kingdomTaskData.RewardInfoList;

        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            var info = rewardInfoList[i];

            var item = targetItemList[i];

            // Assumes targetItemList was built from this same list in the same order.
            item.HasNotify = kingdomTaskData.CheckCanClaim(info.internalId);
            item.HasCompleted = kingdomTaskData.CheckHasCompleted(info.internalId);
        }
    }

    private void UpdateCurrentRewards()
    {
        // RewardInfoList must not be empty. Example: with requirements 100, 200 and 300, a score
        // of 250, and the first two phases already claimed, nothing is claimable. The loop then
        // picks i = 2, which is selected and labelled phase 3.
        KingdomTaskRewardInfo rewardInfo = null;
        int phase = 0;
        var rewardInfoList = kingdomTaskData.RewardInfoList;

        //优先从可领取开始显示
        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            var info = rewardInfoList[i];

            if (kingdomTaskData.CheckCanClaim(info.internalId))
            {
                rewardInfo = info;
                phase = i;
                break;
            }
            else
            {
                //服务端进度没有达到该阶段 则显示该阶段
                if (kingdomTaskData.progress < info.kingdomScoreReq)
                {
                    rewardInfo = info;
                    phase = i;
                    break;
                }
            }
        }

        //兜底操作 服务端进度满了 则总是显示最后一个阶段
        if (null == rewardInfo)
        {
            phase = rewardInfoList.Count - 1;
            rewardInfo = rewardInfoList[phase];
        }

        targetItemList[phase].Select();

        UpdateRewards(rewardInfo, phase + 1);
    }

    /// <summary>
    /// index is the 1-based phase number shown in the label.
    /// </summary>
    private void UpdateRewards(KingdomTaskRewardInfo rewardInfo, int index)
    {
        //获取领取状态
        bool hasClaimed = kingdomTaskData.CheckHasClaimed(rewardInfo.internalId);
        bool hasCompleted = kingdomTaskData.CheckHasCompleted(rewardInfo.internalId);
        bool canClaim = kingdomTaskData.CheckCanClaim(rewardInfo.internalId);

        //显示阶段标签
        string progress = kingdomTaskData.progress.ToString();
        string target = rewardInfo.kingdomScoreReq.ToString();
        string strPhaseTarget = Utils.XLAT("event_kingdom_task_portion_goal_status", "0", index.ToString(), "1", progress, "2", target);
        panel.LabelPhaseTarget.text = strPhaseTarget;

        //清空物品缓存
        RewardsCollectionAnimator.Instance.Clear();

        //清空物品显示
        for (int i = 0; i < itemIconList.Count; ++i)
        {
            // Earlier icons return to the pool before this phase fills the grid. The animator list
            // was emptied just above, so it holds only this phase's items, which HandleClaimReward
            // plays.
            ItemIconRenderer item = itemIconList[i];
            rewardItemPool.Release(item.gameObject);
        }
        itemIconList.Clear();

        //显示物品
        for (int i = 0; i < rewardInfo.rewardIDList.Length; ++i)
        {
            // rewardIDList and rewardValueList are parallel arrays. Slots with an id of zero or
            // less are skipped: they show no icon and add nothing to the animation.
            int itemId = rewardInfo.rewardIDList[i];
            int itemCount = rewardInfo.rewardValueList[i];

            if (itemId > 0)
            {
                //添加物品
                var item = rewardItemPool.AddChild(panel.GridRewards.gameObject);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.SetActive(true);

                var itemIcon = item.GetComponent<ItemIconRenderer>();
                itemIcon.SetData(itemId, string.Empty, false, itemCount);

                //更新载入列表
                itemIconList.Add(itemIcon);

                //更新物品缓存
                var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

                // Each animator entry pairs the item's image with its count.
                var iiri = RewardsCollectionAnimator.Instance.GetIRID(itemInfo.ImagePath, itemCount);
                RewardsCollectionAnimator.Instance.items.Add(iiri);
            }
        }

        panel.ScrollViewRewards.ResetPosition();

        //消除原始物件显示
        panel.RewardTemplate.gameObject.SetActive(false);

        //国王Buff显示
        bool hasKingdomBuff = rewardInfo.kingdomBuffID > 0;

        // A buff id of zero or less hides the buff icon entirely.
        panel.IconKingdomBuff.gameObject.SetActive(hasKingdomBuff);

        if (hasKingdomBuff)
        {
            var buffInfo = ConfigManager.inst.DB_KingdomBuff.Get(rewardInfo.kingdomBuffID);

            //Feed Icon
            var iconData = new IconData();

            iconData.image = buffInfo.ImagePath;
            //contents of icon labels
            iconData.contents = new string[] {};

            panel.IconKingdomBuff.FeedData(iconData);

            //确保子目标不被遮住
            panel.IconKingdomBuff.transform.SetAsLastSibling();

            // labels[0] shows once the phase is completed, labels[1] until then.
            panel.IconKingdomBuff.labels[0].gameObject.SetActive(hasCompleted);
            panel.IconKingdomBuff.labels[1].gameObject.SetActive(!hasCompleted);

            //Add Icon Trigger Event
            panel.IconKingdomBuff.OnIconClickDelegate = (icon) =>
                {
                    ShowKingdomBuffTip(buffInfo, false);
                };

            panel.IconKingdomBuff.OnIconPressDelegate = (icon) =>
                {
                    ShowKingdomBuffTip(buffInfo, true);
                };

            panel.IconKingdomBuff.OnIconRelaseDelegate = (icon) =>
                {
                    Utils.StopShowItemTip();
                };
        }

        panel.GridRewards.Reposition();

        //显示领取按钮
        panel.ButtonClaim.gameObject.SetActive(canClaim);
        panel.ButtonClaimFake.gameObject.SetActive(!canClaim);

        //仅仅在已领取时才显示文本
        if (panel.ButtonClaimFake.gameObject.activeSelf)
        {
            // Reads collected once the reward is claimed; otherwise it keeps the claim text on a
            // button that cannot claim yet.
            panel.ButtonClaimFake.GetComponentInChildren<UILabel>().text = Utils.XLAT(hasClaimed ? "id_uppercase_collected" : "id_uppercase_claim");
        }

        // Both click handlers capture this rewardInfo. Assigning onClick replaces the previous
        // phase's handler, so a press always acts on the phase on screen. The result comes back
        // through OnKingdomTaskClaimReward.
        UIEventListener.Get(panel.ButtonClaim.gameObject).onClick = (GameObject go) =>
        {
            //Real Request
            long uid = PlayerData.inst.uid;
            int id = rewardInfo.internalId;

            ActivityManager.Intance.RequestClaimKingdomTaskReward(uid, id);
        };

        UIEventListener.Get(panel.ButtonClaimFake.gameObject).onClick = (GameObject go) =>
        {
            //Fake Request
            if (!kingdomTaskData.CheckHasClaimed(rewardInfo.internalId))
            {
                // An unclaimed phase that cannot be claimed explains the goal with a toast; an
                // already claimed phase does nothing.
                UIManager.inst.toast.Show(Utils.XLAT("toast_kingdom_task_meet_goal_get_rewards"));
            }
        };
    }

    private void ShowKingdomBuffTip(KingdomBuffInfo buffInfo, bool delay)
    {
        //Feed TextTip
        string strBenefit = ConfigManager.inst.DB_Properties[buffInfo.benefitId].Name;
        // benefitValue is a fraction: 0.25 gives "Name+25%" and -0.5 gives "Name-50%".
        string strValue = string.Format("{0}{1}{2}%",
                              strBenefit,
                              buffInfo.benefitValue >= 0 ? "+" : "-",
                              (Mathf.Abs(buffInfo.benefitValue) * 100).ToString()
                          );

        var data = new ItemTipCustomInfo.ItemTipData(
                       string.Empty,
                       strBenefit,
                       strValue,
                       buffInfo.ImagePath,
                       string.Empty
                   );

        // The press handler passes true for a delayed tip; the click handler passes false for an
        // immediate one.
        if (delay)
        {
            Utils.DelayShowCustomTip(data, panel.IconKingdomBuff.transform);
        }
        else
        {
            Utils.ShowCustomItemTip(data, panel.IconKingdomBuff.transform);
        }
    }
    #endregion

    #region Tools
    private KingdomTaskState GetState()
    {
        int now = NetServerTime.inst.ServerTimestamp;

        // Both bounds are inclusive, so at exactly endTime the task is still Opening.
        if (now < festivalData.startTime)
        {
            return KingdomTaskState.Before;
        }
        else if (festivalData.startTime <= now && now <= festivalData.endTime)
        {
            return KingdomTaskState.Opening;
        }
        return KingdomTaskState.After;
    }

    /// <summary>
    /// 控制箭头显示
    /// </summary>
    private void RefreshArrows()
    {
        // The left arrow is white once the view has scrolled at least Epsilon from the start. The
        // right arrow is white while the offset is at least Epsilon short of the maximum, which is
        // the background width minus the view width. With 1200 and 600 the maximum is 600, so an
        // offset of 595 already greys the right arrow.
        bool canScrollLeft = panel.ScrollViewTarget.panel.clipOffset.x >= Epsilon;
        bool canScrollRight = panel.ScrollViewTarget.panel.clipOffset.x - (panel.SliderProgress.backgroundWidget.width - panel.ScrollViewTarget.panel.width) <= -Epsilon;

        panel.SpriteLeftArrow.color = canScrollLeft ? Color.white : Color.grey;
        panel.SpriteRightArrow.color = canScrollRight ? Color.white : Color.grey;
    }

    /// <summary>
    /// Progress
    /// </summary>
    /// <param name="progress">Progress.</param>
    /// <param name="rewardInfoList">Reward info list.</param>
    private float GetProgress(long progress, List<KingdomTaskRewardInfo> rewardInfoList)
    {
        //索引初始化为最后一个子目标
        int index = rewardInfoList.Count - 1;

        // Finds the first phase whose requirement exceeds progress; if there is none, index stays
        // on the last phase.
        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            var reward = rewardInfoList[i];

            //当前登录的人进度小于子目标
            if (progress < reward.kingdomScoreReq)
            {
                index = i;
                break;
            }
        }

        int valueTarget = 0;
        int nextValueTarget = rewardInfoList[index].kingdomScoreReq;

        float ratioTarget = 0f;

        // The first phase's segment starts at zero.
        if (index > 0)
        {
            valueTarget = rewardInfoList[index - 1].kingdomScoreReq;
        }

        ratioTarget = (index * 1f) / (rewardInfoList.Count);

        // Example: requirements 100, 200, 300, 400 and progress 250 give index 2, a segment from
        // 200 to 300, ratioTarget 0.5 and ratioCurr 0.5, so the result is 0.5 + 0.5 / 4 = 0.625.
        // Progress 300 gives index 3 and ratioCurr 0, hence 0.75, the third marker. Above the last
        // requirement ratioCurr exceeds 1, so progress 500 gives 0.75 + 2 / 4 = 1.25.
        float ratioCurr = (progress - valueTarget) * 1f / (nextValueTarget - valueTarget);

        return ratioTarget * 1f + ratioCurr * 1f / (rewardInfoList.Count);
    }
    #endregion
}
