/*
 * Builds and runs the alliance sacrifice reward mail: OnShow reads prestige, sacrifice crystal and
 * valor coin counts from the popup's data table, puts them into the alliance and personal award
 * dictionaries, and instantiates one render per reward, adding the attachment items to the
 * personal table. A repeating timer keeps the claim countdown and the collect button in step with
 * the attachment status. The collect button claims the attachment through the mail API, and a
 * successful reply marks it received and plays the collection animation. OnHide destroys every
 * render it made, detaches the table callbacks and stops the timer.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;
using DB;
using Pathfinding.Serialization.JsonFx;

public class AllianceSacrificePopup : BaseReportPopup {
    #region constants
    #endregion
    #region public members
    public UITable allianceRewardsTable;
    public UITable personalRewardsTable;
    public UITable contentTable;
    public UITable outerTable;
    public UILabel receiveTimeLabel;
    public GameObject rewardRender;
    public UIButton collectBtn;
    public UILabel messageLabel;
    public GameObject allianceRewardRender;

    public UILabel allianceTitle;
    public UILabel personalTitle;
    public GameObject personalSlot;
    #endregion

    #region properties
    #endregion

    #region methods
    /// <summary>
    /// Runs once from UpdatePersonalReward and then every second from InvokeRepeating. Received or
    /// expired stops the timer, so the label freezes on its final text. For example, 90 seconds
    /// left with an unclaimed attachment shows the remaining-time text plus the converted 90
    /// seconds and enables the button.
    /// </summary>
    public virtual void UpdateReceiveTime() {
        // Status 0 leaves the label and the button exactly as they were.
        if (maildata.attachment_status == 0) return;
        if (maildata.attachment_status == (int)MailScriptData.AttachmentStatus.Received) {
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");
            collectBtn.isEnabled = false;
            CancelInvoke();
        } else {
            if (maildata.AttachmentExpirationLeftTime > 0) {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") +
                    Utils.ConvertSecsToString(maildata.AttachmentExpirationLeftTime);
                collectBtn.isEnabled = true;
                // The handler list is cleared before adding on every tick, so the button never
                // holds more than one click delegate.
                collectBtn.onClick.Clear();
                collectBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));
                // Above 5184000 seconds the countdown text is replaced by a single space, but the
                // button stays enabled.
                if (maildata.AttachmentExpirationLeftTime > 5184000) {
                    receiveTimeLabel.text = " ";
                }
            } else {
                receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
                collectBtn.isEnabled = false;
                CancelInvoke();
            }
        }
    }

    private void UpdateUI() {
        UpdateMessage();
        UpdateAllianceReward();
        UpdatePersonalReward();
        outerTable.repositionNow = true;
        // The first tick comes after 2 seconds and then every 1 second; the call inside
        // UpdatePersonalReward covers the first frames.
        InvokeRepeating("UpdateReceiveTime", 2, 1);
    }

    
    private void UpdateMessage() {
        messageLabel.text = maildata.GetBodyString();
    }

    
    private void UpdateAllianceReward() {
        allianceTitle.text = Utils.XLAT("id_alliance_rewards");
        // allianceAwards holds exactly Prestige and Crystal, filled by InitAllianceRewards, so
        // this loop makes two renders from the hidden template.
        foreach (KeyValuePair<ValhallaRewardType, long> item in allianceAwards) {
            GameObject reward = GameObject.Instantiate(allianceRewardRender) as GameObject;
            reward.transform.parent = allianceRewardsTable.transform;
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = Vector3.one;
            reward.SetActive(true);
            NoneItemRewardRender render = reward.GetComponent<NoneItemRewardRender>();
            render.FeedData(item.Value, item.Key);
            allianceRenders.Add(render);
        }
        allianceRewardsTable.Reposition();
    }

    private void UpdatePersonalReward() {
        // Called before building so the time label and button have their state at once, without
        // waiting for the first timer tick.
        UpdateReceiveTime();
        personalTitle.text = Utils.XLAT("id_individual_rewards");
        foreach (KeyValuePair<ValhallaRewardType, long> item in PersonalAwards) {
            GameObject reward = GameObject.Instantiate(personalSlot) as GameObject;
            reward.transform.parent = personalRewardsTable.transform;
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = Vector3.one;
            reward.SetActive(true);
            NoneItemRewardRender render = reward.GetComponent<NoneItemRewardRender>();
            render.FeedData(item.Value, item.Key);
            // The personal valor coin renders also go into allianceRenders, so Clean's first loop
            // destroys them with the alliance ones.
            allianceRenders.Add(render);
        }

        // The mail's attachment is turned into JSON and read back as RewardData so its item map
        // can be walked. With no attachment table the method returns before Reposition and no
        // items are shown.
        Hashtable attachmentTable = param.mail.data["attachment"] as Hashtable;
        if (attachmentTable == null) return;
        string js = Utils.Object2Json(attachmentTable);
        var rewards = JsonReader.Deserialize<RewardData>(js);
        if (rewards.item != null) {
            foreach (var item in rewards.item) {
                long item_internalId = 0;
                // Turns the item key from the attachment into the numeric internal id that the
                // item database is looked up by.
                DatabaseTools.UpdateData(item.Key, ref item_internalId);
                int amount = item.Value;
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item_internalId);
                //get reward render and init
                GameObject rewardObj = GameObject.Instantiate(rewardRender) as GameObject;
                rewardObj.transform.parent = personalRewardsTable.transform;
                rewardObj.transform.localPosition = Vector3.zero;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.SetActive(true);
                RewardRender render = rewardObj.GetComponent<RewardRender>();
                SystemMessage.ItemReward itempPrint = new SystemMessage.ItemReward();
                itempPrint.internalID = itemInfo.internalId;
                itempPrint.amount = amount;
                render.Feed(itempPrint);
                rewardsrenders.Add(render);
            }
        }
        personalRewardsTable.Reposition();
    }
    /// <summary>
    /// Each render is detached from its table and deactivated before Destroy. Destroy only takes
    /// effect at the end of the frame, so without this the tables would still lay it out in the
    /// meantime.
    /// </summary>
    private void Clean() {
        for (int i = 0; i < allianceRenders.Count; i ++) {
            allianceRenders[i].transform.parent = null;
            allianceRenders[i].gameObject.SetActive(false);
            GameObject.Destroy(allianceRenders[i].gameObject);
        }
        allianceRenders.Clear();
        foreach (RewardRender render in rewardsrenders) {
            render.transform.parent = null;
            render.gameObject.SetActive(false);
            GameObject.Destroy(render.gameObject);
        }
        rewardsrenders.Clear();
    }

    /// <summary>
    /// Each handler removes itself on its first call and then asks for one more layout pass, so
    /// each table is laid out a second time after its first reposition.
    /// </summary>
    protected virtual void AddEventHandlers() {
        allianceRewardsTable.onReposition += new UITable.OnReposition(HandleAllianceRewardsTableReposition);
        outerTable.onReposition += new UITable.OnReposition(HandleRewardsContentTableReposition);
        personalRewardsTable.onReposition += new UITable.OnReposition(HandlePersonalRewardsTableReposition);
    }
    /// <summary>
    /// Setting the delegates to null also drops any of the one-shot handlers that have not fired
    /// yet.
    /// </summary>
    private void RemoveEventHandlers() {
        allianceRewardsTable.onReposition = null;
        outerTable.onReposition = null;
        personalRewardsTable.onReposition = null;
    }
    private void HandlePersonalRewardsTableReposition() {
        personalRewardsTable.onReposition -= new UITable.OnReposition(HandlePersonalRewardsTableReposition);
        personalRewardsTable.repositionNow = true;
    }
    protected void HandleAllianceRewardsTableReposition() {
        allianceRewardsTable.onReposition -= new UITable.OnReposition(HandleAllianceRewardsTableReposition);
        allianceRewardsTable.repositionNow = true;
    }
    protected void HandleBackBtnClick() {
        UIManager.inst.BackToPreDlg();
    }
    protected void HandleCloseBtnClick() {
        UIManager.inst.CloseDlg();
    }
    public void OnAchievementBtnClicked()
    {
        UIManager.inst.CloseAllPopup();
        ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAchievementDlg");
    }
    /// <summary>
    /// The outer table is repositioned at the end of the frame, after the nested tables have
    /// settled their sizes in the current frame.
    /// </summary>
    protected void HandleRewardsContentTableReposition() {
        outerTable.onReposition -= new UITable.OnReposition(HandleRewardsContentTableReposition);
        Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
    }
    
    private void RepositionContentTable() {
        outerTable.repositionNow = true;
    }
    /// <summary>
    /// The button is disabled and the timer cancelled before the request. Otherwise the next tick
    /// would turn the button back on while time remains, allowing a second claim while the first
    /// request is still pending.
    /// </summary>
    protected void HandleReceiveBtnClick() {        
        collectBtn.isEnabled = false;
        CancelInvoke();
        PlayerData.inst.mail.API.GainAttachment((int)maildata.category, maildata.mailID,
                           GainAttachmentCallBack);
    }

    /// <summary>
    /// On failure nothing is reset, so the button stays disabled until the popup is shown again.
    /// </summary>
    private void GainAttachmentCallBack(bool ok, object obj) {

        if (ok) {
            maildata.attachment_status = (int)MailScriptData.AttachmentStatus.Received;
            UpdateReceiveTime();
            CollectRewards();
        } 
    }

    /// <summary>
    /// Reads the same attachment as UpdatePersonalReward and queues an animator entry for each item
    /// with a positive count. The valor coin entry is then added without a count check. Nothing
    /// plays when the attachment has no item map.
    /// </summary>
    private void CollectRewards() {
        Hashtable attachmentTable = param.mail.data["attachment"] as Hashtable;
        if (attachmentTable == null) return;
        string js = Utils.Object2Json(attachmentTable);
        var rewards = JsonReader.Deserialize<RewardData>(js);
        if (rewards.item != null) {
            RewardsCollectionAnimator.Instance.Clear();
            foreach (var item in rewards.item) {
                long item_internalId = 0;
                DatabaseTools.UpdateData(item.Key, ref item_internalId);
                int amount = item.Value;
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item_internalId);
                ItemRewardInfo.Data rw = new ItemRewardInfo.Data();
                rw.icon = itemInfo.ImagePath;
                rw.count = amount;
                if (rw.count > 0 ) {
                    RewardsCollectionAnimator.Instance.items.Add(rw);
                }
            }

            ItemRewardInfo.Data val = new ItemRewardInfo.Data();
            val.count = valorCoin;
            val.icon = ValhallaPayload.Instance.ValorCoinImagePath;
            RewardsCollectionAnimator.Instance.items.Add(val);


            RewardsCollectionAnimator.Instance.CollectItems();
            RewardsCollectionAnimator.Instance.CollectResource();
        }
    }

    protected void HandleContactBtnClick() {
        Utils.PopUpCommingSoon();
    }

    /// <summary>
    /// The indexer overwrites any amount already held for a key, so a later show uses the amounts
    /// read in that show.
    /// </summary>
    private void InitAllianceRewards() {
        allianceAwards[ValhallaRewardType.Prestige] = prestige;
        allianceAwards[ValhallaRewardType.Crystal] = sacrificeCrystal;
    }

    private void InitPersonalRewards() {
        PersonalAwards[ValhallaRewardType.ValorCoin] = valorCoin;
    }


    #region BaseReportPopup implementations
    /// <summary>
    /// Each key is read only when present, so a missing key keeps the field's earlier value, which
    /// is 0 on first show. A missing data table returns before any UI is built or any handler is
    /// added.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        Hashtable data = param.hashtable["data"] as Hashtable;
        if (data == null) return;
        if (data.ContainsKey("prestige")) {
           DatabaseTools.UpdateData(data, "prestige", ref prestige);
        }
        if(data.ContainsKey("sacrifice_crystal")){
            DatabaseTools.UpdateData(data, "sacrifice_crystal", ref sacrificeCrystal);
        }
        if(data.ContainsKey("valor_coin")){
            DatabaseTools.UpdateData(data, "valor_coin", ref valorCoin);
        }

        InitAllianceRewards(); 
        InitPersonalRewards(); 
        UpdateUI();
        AddEventHandlers();
    }

    /// <summary>
    /// Clean runs before the handlers are removed, and CancelInvoke stops the countdown even if it
    /// is still running.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        Clean();
        RemoveEventHandlers();
        CancelInvoke();
    }
    #endregion

    #endregion

    #region private members
    /// <summary>
    /// Render instances made from the rewardRender template for attachment items, destroyed in
    /// Clean.
    /// </summary>
    private List<RewardRender> rewardsrenders = new List<RewardRender>();
    private List<NoneItemRewardRender> allianceRenders = new List<NoneItemRewardRender>();
    /// <summary>
    /// Keyed by reward type, so each type appears at most once in a table.
    /// </summary>
    private Dictionary<ValhallaRewardType, long> allianceAwards = new Dictionary<ValhallaRewardType, long>();
    private Dictionary<ValhallaRewardType, long> PersonalAwards = new Dictionary<ValhallaRewardType, long>();

    private long prestige;
    private long sacrificeCrystal;
    private long valorCoin;
    #endregion
}
