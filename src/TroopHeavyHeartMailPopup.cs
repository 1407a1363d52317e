/*
 * Shows a system mail that carries a blessing count and an attachment, and runs the claim for it.
 * OnShow takes the SystemMessage and the blessing figure, then UpdateUI rebuilds the reward
 * renders and message text and starts a one-second timer on UpdateReceiveTime. That timer keeps
 * the claim label and button in step with the attachment state, and cancels itself once the
 * attachment is received or expired. Claiming goes through MailAPI.GainAttachment; on success the
 * status becomes 2, the UI is rebuilt and CollectRewards feeds RewardsCollectionAnimator. Table
 * repositions cascade outward from the rewards table through one-shot handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// 英雄之心邮件界面
/// </summary>
public class TroopHeavyHeartMailPopup : BaseReportPopup
{
    /// <summary>
    /// Set in OnShow, and read by nearly every method here, so none of them may run before the
    /// popup is shown.
    /// </summary>
    protected SystemMessage systemMessage;

    public UITable rewardsTable; //物品table
    public UITable rewardsContentTable; //物品container
    public UITable contentTable; //整体container
    public UITable messageTable; //邮件内容container

    public UILabel receiveTimeLabel; //领取时间label

    public GameObject rewardRender; //物品render
    public GameObject personalSlot; //个人战力render
    public UIButton receiveBtn;
    public UIButton contactBtn;
    public UILabel messageLabel;
    public UILabel btnLabel;

    /// <summary>
    /// Read from data["data"]["blessing"] in OnShow. If that key is missing, the field keeps its
    /// previous value.
    /// </summary>
    private long blessingCount;

    /// <summary>
    /// Holds the renders created by the current UpdateUI pass. Clean destroys the objects in both
    /// lists so a rebuild does not stack duplicates.
    /// </summary>
    private List<RewardRender> rewardsrenders = new List<RewardRender>();
    private List<NoneItemRewardRender> allianceRenders = new List<NoneItemRewardRender>();

    private static Dictionary<string, int> dlk;

    // Functions ///////////////////////////////////////////////////////////////////////////////////

    public virtual void UpdateReceiveTime() {
        // Called once directly from UpdateReward, then every second by InvokeRepeating. A status
        // of 2 means received, as GainAttachmentCallBack sets it. Received and expired both
        // disable the button and call CancelInvoke, which stops the timer.
        if (string.IsNullOrEmpty(systemMessage.link))
        {
            if (systemMessage.attachment_status == 2)
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");

                receiveBtn.isEnabled = false;
                CancelInvoke();
            }
            else if (systemMessage.AttachmentExpirationLeftTime > 0)
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);

                receiveBtn.isEnabled = true;

                // The listener is cleared before it is re-added because this runs every second;
                // without the Clear, one more copy of the handler would pile up on each tick.
                receiveBtn.onClick.Clear();
                receiveBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));


                // With more than 5184000 seconds (60 days) left, the label set just above is
                // blanked, though the button stays enabled.
                if (systemMessage.AttachmentExpirationLeftTime > 5184000)
                {
                    receiveTimeLabel.text = " ";
                }
            }
            else
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
                receiveBtn.isEnabled = false;
                CancelInvoke();
            }
        }
        else
        {
            if (systemMessage.attachment_status == 2)
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");

                receiveBtn.isEnabled = false;
                CancelInvoke();
            }
            else if (systemMessage.AttachmentExpirationLeftTime > 0)
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);

                //奖励未领取时，为跳转按钮
                if (systemMessage.linkClicked == 1)
                {
                    receiveBtn.onClick.Clear();
                    receiveBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));
                    btnLabel.text = Utils.XLAT("mail_notice_uppercase_receive_button");
                    receiveBtn.isEnabled = true;
                }
                else
                {
                    receiveBtn.onClick.Clear();
                    receiveBtn.onClick.Add(new EventDelegate(HandleLinkBtnClick));
                    btnLabel.text = Utils.XLAT("mail_access_link_button");
                    receiveBtn.isEnabled = true;
                }
            }
            else
            {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
                receiveBtn.isEnabled = false;
                CancelInvoke();
            }
        }
    }

    /// <summary>
    /// Opens the link when there is one, then disables the button and sets linkClicked. The next
    /// UpdateReceiveTime tick re-enables the button as the claim button while time remains.
    /// </summary>
    private void HandleLinkBtnClick()
    {
        if (!string.IsNullOrEmpty(systemMessage.link))
        {
            Application.OpenURL(systemMessage.link);
        }

        receiveBtn.isEnabled = false;
        systemMessage.linkClicked = 1;
    }

    private void UpdateUI()
    {
        // Order matters here. UpdateReward runs UpdateReceiveTime, whose CancelInvoke happens
        // before the InvokeRepeating below. So a received or expired mail still restarts the
        // timer, and its first tick, two seconds later, cancels it again.
        UpdateReward();
        UpdateMessage();
        InvokeRepeating("UpdateReceiveTime", 2, 1);
    }

    private void UpdateMessage()
    {
        messageLabel.text = systemMessage.GetBodyString();
        EmojiManager.Instance.ProcessEmojiLabel(messageLabel);
    }

    private void UpdateReward()
    {
        // Clean runs first so a second UpdateUI, such as the one after a claim, replaces the
        // renders instead of adding to them.
        Clean();

        // With no reward, the container is hidden, but the claim state is still refreshed and the
        // tables are repositioned.
        if (systemMessage.reward == null)
        {
            rewardsContentTable.gameObject.SetActive(false);
        }
        else
        {
            rewardsContentTable.gameObject.SetActive(true);

            UpdateResources();
            UpdateItems();
            UpdateGold();
        }

        UpdateReceiveTime();
        // Setting these flags starts the chain: HandleRewardsTableReposition then triggers the
        // inner tables, and the outer content table follows.
        rewardsTable.repositionNow = true;
        contentTable.repositionNow = true;
    }

    private void UpdateResources()
    {
        if (systemMessage.reward != null)
        {
            List<SystemMessage.ResourceReward> resources = systemMessage.reward.resources;
            if (resources != null)
            {
                for (int i = 0; i < resources.Count; i++)
                {
                    // Each resource gets a clone of the rewardRender template under rewardsTable.
                    GameObject ro = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
                    ro.SetActive(true);

                    RewardRender render = ro.GetComponent<RewardRender>();
                    render.Feed(resources[i]);

                    rewardsrenders.Add(render);
                }
            }
        }
    }

    private void UpdateItems()
    {
        // The blessing slot is created before the item entries in this method and is fed
        // blessingCount as a Blessing reward. It is tracked in allianceRenders so that Clean
        // removes it.
        var pObj = GameObject.Instantiate(personalSlot);
        pObj.transform.parent = rewardsTable.transform;
        pObj.transform.localPosition = Vector3.zero;
        pObj.transform.localScale = Vector3.one;
        pObj.SetActive(true);

        NoneItemRewardRender pRender = pObj.GetComponent<NoneItemRewardRender>();
        pRender.FeedData(blessingCount, ValhallaRewardType.Blessing);
        allianceRenders.Add(pRender);

        if (systemMessage.reward != null)
        {
            List<SystemMessage.ItemReward> items = systemMessage.reward.items;

            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    GameObject ro = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
                    ro.SetActive(true);

                    RewardRender render = ro.GetComponent<RewardRender>();
                    render.Feed(items[i]);

                    rewardsrenders.Add(render);
                }
            }
        }

    }

    private void UpdateGold()
    {
        if (systemMessage.reward != null)
        {
            SystemMessage.GoldReward gold = systemMessage.reward.goldReward;
            if (gold != null)
            {
                GameObject ro = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
                ro.SetActive(true);

                RewardRender render = ro.GetComponent<RewardRender>();
                render.Feed(gold);

                rewardsrenders.Add(render);
            }
        }
    }

    private void Clean()
    {
        for (int i = 0; i < allianceRenders.Count; i++)
        {
            // Children are detached before Destroy because Unity destroys objects only at the end
            // of the frame. Detaching takes them off the table's transform at once, so a
            // reposition in the same frame does not lay them out.
            allianceRenders[i].transform.parent = null;
            allianceRenders[i].gameObject.SetActive(false);
            Destroy(allianceRenders[i].gameObject);
        }
        allianceRenders.Clear();

        foreach (var item in rewardsrenders)
        {
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        rewardsrenders.Clear();
    }

    protected virtual void AddEventHandlers()
    {
        // These are added in OnShow after UpdateUI. Both reposition handlers unsubscribe
        // themselves on their first call, so the chain runs once per subscription.
        contactBtn.onClick.Add(new EventDelegate(HandleContactBtnClick));
        rewardsTable.onReposition += HandleRewardsTableReposition;
        rewardsContentTable.onReposition += HandleRewardsContentTableReposition;
    }

    private void RemoveEventHandlers()
    {
        // The content table's handler is removed here too, since it removes itself only if the
        // table repositions.
        receiveBtn.onClick.Clear();
        contactBtn.onClick.Clear();
        // Assigning null drops every rewardsTable listener, not just the one added here.
        rewardsTable.onReposition = null;
        rewardsContentTable.onReposition -= HandleRewardsContentTableReposition;

    }

    protected void HandleBackBtnClick()
    {
        UIManager.inst.BackToPreDlg(null, null);
    }

    protected void HandleCloseBtnClick()
    {
        UIManager.inst.CloseDlg(null);
    }

    #region Respositon

    protected void HandleRewardsTableReposition()
    {
        // First link of the chain: once the rewards table has laid out, the content and message
        // tables are asked to relayout.
        rewardsTable.onReposition -= HandleRewardsTableReposition;

        rewardsContentTable.repositionNow = true;
        messageTable.repositionNow = true;
    }

    protected void HandleRewardsContentTableReposition()
    {
        rewardsContentTable.onReposition -= HandleRewardsContentTableReposition;
        // The outer table is not flagged now; its reposition is deferred to the end of the frame
        // through Utils.ExecuteAtTheEndOfFrame.
        Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
    }


    private void RepositionContentTable()
    {
        contentTable.repositionNow = true;
    }
    #endregion
    #region Handlers

    protected void HandleReceiveBtnClick()
    {
        // The button is disabled and the timer stopped first, so no tick can re-enable the button
        // while the request is pending.
        receiveBtn.isEnabled = false;
        CancelInvoke();

        PlayerData.inst.mail.API.GainAttachment((int)systemMessage.category, systemMessage.mailID, GainAttachmentCallBack);
    }

    protected void GainAttachmentCallBack(bool ok, object obj)
    {
        // Only success changes anything. On failure, the button stays disabled and the timer stays
        // stopped.
        if (ok != false)
        {
            // Status 2 is set locally before UpdateUI so the rebuilt claim state shows as
            // received.
            systemMessage.attachment_status = 2;
            UpdateUI();
            CollectRewards();
        }
        
    }

    private void CollectRewards()
    {
        // Builds the collection animation. Items come from the mail's raw "attachment" Hashtable,
        // round-tripped through JSON into RewardData; resources come from systemMessage.reward.
        Hashtable data = param.mail.data["attachment"] as Hashtable;
        if (data == null)
        {
            return;
        }
        string json = Utils.Object2Json(data);
        RewardData miscData = JsonReader.Deserialize<RewardData>(json);

        if (miscData.item != null)
        {
            RewardsCollectionAnimator.Instance.Clear();
            foreach (var ik in miscData.item)
            {
                long itemId = 0;
                // Item keys are strings. itemId starts at 0 and takes whatever
                // DatabaseTools.UpdateData writes from the key.
                DatabaseTools.UpdateData(ik.Key, ref itemId);
                int count = ik.Value;
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
                ItemRewardInfo.Data itemRewardData = new ItemRewardInfo.Data();
                itemRewardData.icon = info.ImagePath;
                itemRewardData.count = count;
                RewardsCollectionAnimator.Instance.items.Add(itemRewardData);
            }
        }

        List<SystemMessage.ResourceReward> reward = systemMessage.reward.resources;
        if (reward != null)
        {
            for (int i = 0; i < reward.Count; i++)
            {
                ResRewardsInfo.Data rt = new ResRewardsInfo.Data();
                rt.count = reward[i].amount;
                // A resource name outside these four leaves rt.rt at its default value, but the
                // entry is still added.
                switch (reward[i].resourceName)
                {
                    case "food":
                        rt.rt = ResRewardsInfo.ResType.Food;
                        break;
                    case "wood":
                        rt.rt = ResRewardsInfo.ResType.Wood;
                        break;
                    case "ore":
                        rt.rt = ResRewardsInfo.ResType.Ore;
                        break;
                    case "silver":
                        rt.rt = ResRewardsInfo.ResType.Silver;
                        break;
                }
                RewardsCollectionAnimator.Instance.Ress.Add(rt);
            }
        }
        RewardsCollectionAnimator.Instance.CollectItems(false);
        RewardsCollectionAnimator.Instance.CollectResource(false);
    }

    protected void HandleContactBtnClick()
    {
        Utils.PopUpCommingSoon();
    }

    #endregion

    #region lifecycle

    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        systemMessage = (orgParam as BaseReportPopup.Parameter).mail as SystemMessage;
        Hashtable htData = param.mail.data["data"] as Hashtable;
        if (htData != null && htData.ContainsKey("blessing"))
        {
            blessingCount = Utils.TryParseLong(htData, "blessing");
        }
        UpdateUI();

        AddEventHandlers();

        Debug.Log(Utils.Object2Json(param.mail.data));
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandlers();
        // Stops the UpdateReceiveTime timer so it does not keep ticking against a hidden popup.
        CancelInvoke();
    }

    #endregion
}
