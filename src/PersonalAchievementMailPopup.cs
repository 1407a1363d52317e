/*
 * Shows a personal achievement mail whose attachment holds a valor coin amount plus items, with a
 * button to claim it. OnShow reads "valor_coin" from the attachment hashtable into valorCoin and
 * records it in PersonalAwards. UpdateUI then builds one slot per award and one RewardRender per
 * attachment item, and starts a repeating timer that refreshes the claim state. Claiming calls
 * GainAttachment; on success the status becomes 2 and the collection animator plays the items plus
 * the coins. OnHide destroys every render it created and cancels the timer, so each show rebuilds
 * the content from scratch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

public class PersonalAchievementMailPopup : BaseReportPopup
{
    public UITable personalRewardsTable;
    public UITable contentTable;
    public UITable outerTable;
    public UILabel receiveTimeLabel;
    public GameObject rewardRender;
    public UIButton collectBtn;
    public UILabel messageLabel;

    public GameObject personalRewards;
    public GameObject personalSlot;
    public UILabel personalTitle;

    private long valorCoin;

    /// <summary>
    /// Instances created during show, kept so Clean can destroy them on hide.
    /// </summary>
    private List<RewardRender> rewardsrenders = new List<RewardRender>();
    private List<NoneItemRewardRender> allianceRenders = new List<NoneItemRewardRender>();
    private Dictionary<ValhallaRewardType, long> PersonalAwards = new Dictionary<ValhallaRewardType, long>();

    /// <summary>
    /// True for any nonzero status, including 2 (already received), so the reward section still
    /// shows after collection, with the received label.
    /// </summary>
    public bool hasPersonalRewards
    {
        get
        {
            bool result = false;

            if (param.mail.attachment_status != 0)
            {
                result = true;
            }

            return result;
        }
    }

    /// <summary>
    /// Runs once directly and then each second through InvokeRepeating. Status 2 and an expired
    /// attachment both disable the button and call CancelInvoke, which stops this repeating call.
    /// </summary>
    public virtual void UpdateReceiveTime()
    {
        if (hasPersonalRewards)
        {
            if (maildata.attachment_status == 2)
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");
                collectBtn.isEnabled = false;
                CancelInvoke();
            }
            else
            {
                if (maildata.AttachmentExpirationLeftTime > 0)
                {
                    receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(maildata.AttachmentExpirationLeftTime);
                    collectBtn.isEnabled = true;
                    // Clearing before adding keeps each tick from stacking another copy of the
                    // handler on the button.
                    collectBtn.onClick.Clear();
                    collectBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));

                    // Above 5184000 seconds left, the countdown text is replaced by a single
                    // space.
                    if (maildata.AttachmentExpirationLeftTime > 5184000)
                    {
                        receiveTimeLabel.text = " ";
                    }
                }
                else
                {
                    receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
                    collectBtn.isEnabled = false;
                    CancelInvoke();
                }
            }
        }
    }

    private void UpdateUI()
    {
        UpdateMessage();
        if (hasPersonalRewards)
        {
            personalRewards.SetActive(true);
            UpdatePersonalReward();
        }
        else
        {
            personalRewards.SetActive(false);
        }

        outerTable.repositionNow = true;

        // The first call comes after 2 seconds and then every second. UpdatePersonalReward has
        // already called UpdateReceiveTime once, so the label is filled before the first tick.
        InvokeRepeating("UpdateReceiveTime", 2f, 1f);
    }

    private void UpdateMessage()
    {
        messageLabel.text = maildata.GetBodyString();
    }

    private void UpdatePersonalReward()
    {
        UpdateReceiveTime();

        personalTitle.text = Utils.XLAT("id_individual_rewards");

        // PersonalAwards only ever holds ValorCoin. Its amount is the one read on the latest show.
        var awardEnum = PersonalAwards.GetEnumerator();

        while (awardEnum.MoveNext())
        {
            // Position and scale are set after parenting so the clone sits at the table's origin
            // at unit scale.
            GameObject go = (GameObject)Instantiate(personalSlot);
            go.transform.parent = personalRewardsTable.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            var render = go.GetComponent<NoneItemRewardRender>();
            render.FeedData(awardEnum.Current.Value, awardEnum.Current.Key);
            allianceRenders.Add(render);
        }

        // The hashtable is turned into JSON and read back as RewardData so the item map gets typed
        // keys and counts.
        var v = param.mail.data["attachment"] as Hashtable;
        if (v == null)
        {
            return;
        }
        string jsonRewards = Utils.Object2Json(v);
        var rewards = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<RewardData>(jsonRewards);

        #region add item
        if (rewards.item != null)
        {
            foreach (var pair in rewards.item)
            {
                long internalId = 0L;
                // Converts the attachment's item key into the internal id used by the item table.
                DB.DatabaseTools.UpdateData(pair.Key, ref internalId);

                int count = pair.Value;

                var item = ConfigManager.inst.DB_Items.GetItem(internalId);

                GameObject go = (GameObject)Instantiate(rewardRender);
                go.transform.parent = personalRewardsTable.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                var rewardrender = go.GetComponent<RewardRender>();
                SystemMessage.ItemReward reward = new SystemMessage.ItemReward();
                reward.internalID = item.internalId;
                reward.amount = count;
                rewardrender.Feed(reward);
                rewardsrenders.Add(rewardrender);
            }
        }

        #endregion

        // Lays the table out immediately so the new slots do not stay stacked at the origin.
        personalRewardsTable.Reposition();
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so each render is first detached and
    /// deactivated to drop it from the tables' layout at once.
    /// </summary>
    void Clean()
    {
        for (int i = 0; i < allianceRenders.Count; i++)
        {
            allianceRenders[i].transform.parent = null;
            allianceRenders[i].gameObject.SetActive(false);
            Destroy(allianceRenders[i].gameObject);
        }
        allianceRenders.Clear();

        foreach (RewardRender render in rewardsrenders)
        {
            render.transform.parent = null;
            render.gameObject.SetActive(false);
            Destroy(render.gameObject);
        }
        rewardsrenders.Clear();
    }

    /// <summary>
    /// Called on every show. RemoveEventHandlers nulls only the outer table's callbacks; the
    /// personal table's handler removes itself on its first call.
    /// </summary>
    protected virtual void AddEventHandlers()
    {
        outerTable.onReposition += HandleRewardsContentTableReposition;
        personalRewardsTable.onReposition += HandlePersonalRewardsTableReposition;
    }

    void RemoveEventHandlers()
    {
        outerTable.onReposition = null;
    }

    /// <summary>
    /// Unsubscribes before requesting another reposition so the second layout pass does not call
    /// this handler again and loop.
    /// </summary>
    void HandlePersonalRewardsTableReposition()
    {
        personalRewardsTable.onReposition -= HandlePersonalRewardsTableReposition;
        personalRewardsTable.repositionNow = true;
    }

    protected void HandleBackBtnClick()
    {
        UIManager.inst.BackToPreDlg();
    }

    protected void HandleCloseBtnClick()
    {
        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// Closes all popups before opening the achievement dialog so it is not shown beneath them.
    /// </summary>
    public void OnAchievementBtnClicked()
    {
        UIManager.inst.CloseAllPopup();
        ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAchievementDlg");
    }

    /// <summary>
    /// One-shot: it removes itself, then asks for one more outer layout at the end of the frame,
    /// after the child tables have settled.
    /// </summary>
    protected void HandleRewardsContentTableReposition()
    {
        outerTable.onReposition -= HandleRewardsContentTableReposition;
        Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
    }

    void RepositionContentTable()
    {
        outerTable.repositionNow = true;
    }

    /// <summary>
    /// The button is disabled and the timer stopped before the request. Without this, a tick could
    /// re-enable the button while the request is pending, since the status is not yet 2.
    /// </summary>
    protected void HandleReceiveBtnClick()
    {
        collectBtn.isEnabled = false;
        CancelInvoke();
        PlayerData.inst.mail.API.GainAttachment((int)maildata.category, maildata.mailID, GainAttachmentCallBack);
    }

    void GainAttachmentCallBack(bool ok, object obj)
    {
        if (ok)
        {
            // Setting status 2 locally makes the UpdateReceiveTime call that follows show the
            // received label and disable the button.
            maildata.attachment_status = 2;
            UpdateReceiveTime();
            CollectRewards();
        }
    }

    /// <summary>
    /// Plays the collect effect with the valor coin icon and the amount read on show.
    /// </summary>
    private void CollectHeroCoin()
    {
        ValhallaPayload.Instance.ShowCollectEffect(ValhallaPayload.Instance.ValorCoinImagePath, valorCoin);
    }

    void CollectRewards()
    {
        var v = param.mail.data["attachment"] as Hashtable;
        if (v == null)
        {
            return;
        }
        string jsonRewards = Utils.Object2Json(v);
        var rewards = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<RewardData>(jsonRewards);
        //items
        if (rewards.item != null)
        {
            // Clearing first keeps entries from an earlier collection from playing again.
            RewardsCollectionAnimator.Instance.Clear();
            foreach (var pair in rewards.item)
            {
                long internalId = 0L;
                DB.DatabaseTools.UpdateData(pair.Key, ref internalId);

                int count = pair.Value;

                var item = ConfigManager.inst.DB_Items.GetItem(internalId);

                ItemRewardInfo.Data itemRewardData = new ItemRewardInfo.Data();
                itemRewardData.icon = item.ImagePath;
                itemRewardData.count = count;
                // Items with a count of zero or less are left out of the animation.
                if (itemRewardData.count > 0)
                {
                    RewardsCollectionAnimator.Instance.items.Add(itemRewardData);
                }
            }

            // The coin entry is added even when valorCoin is 0, and only when the attachment has
            // items, since it sits inside that branch.
            ItemRewardInfo.Data coinData = new ItemRewardInfo.Data();
            coinData.count = valorCoin;
            coinData.icon = ValhallaPayload.Instance.ValorCoinImagePath;
            RewardsCollectionAnimator.Instance.items.Add(coinData);
            RewardsCollectionAnimator.Instance.CollectItems(false);
            RewardsCollectionAnimator.Instance.CollectResource(false);
        }
    }

    protected void HandleContactBtnClick()
    {
        Utils.PopUpCommingSoon();
    }

    void InitPersonalRewards()
    {
        // The indexer overwrites the entry, so repeated shows keep a single ValorCoin key.
        PersonalAwards[ValhallaRewardType.ValorCoin] = valorCoin;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        if (hasPersonalRewards)
        {
            // If the attachment is not a hashtable, the method returns here, before UpdateUI and
            // AddEventHandlers run.
            var v = param.mail.data["attachment"] as Hashtable;
            if (v == null)
            {
                return;
            }
            DB.DatabaseTools.UpdateData(v, "valor_coin", ref valorCoin);

            InitPersonalRewards();
        }

        UpdateUI();
        AddEventHandlers();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Clean runs before the handlers are removed and the timer is cancelled, so nothing left
        // from this show carries into the next one.
        Clean();

        RemoveEventHandlers();
        CancelInvoke();
    }
}
