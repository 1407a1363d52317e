/*
 * Confirms a daily package purchase: OnShow reads the data table, turns its rewards and
 * subscription rewards into item maps, and builds one reward render per item. A subscription
 * section is shown when the feature is on and the platform or channel qualifies. If the mail type
 * shows the player is subscribed, that section lists the subscription rewards; if not, it shows a
 * subscribe button. A chain of one-shot reposition callbacks lays out the nested tables, and
 * OnHide destroys the renders and drops the cached data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UI;
using Pathfinding.Serialization.JsonFx;

public class IAPDailySuccessPopup : BaseReportPopup
{
    /// <summary>
    /// JSON target: item key mapped to amount.
    /// </summary>
    public class IAPDailySuccessData
    {
        public Dictionary<string, int> items = new Dictionary<string, int>();
    }

    #region constants
    private const string GOOGLE_CHANEL = "google"; 
    #endregion

    #region public members
    public UITable rewardsTable;
    public UITable rewardsContentTable;
    public UITable subRewardsTable;
    public UITable subscribeTable;
    public UITable contentTable;
    public UITable messageTable;
    public GameObject rewardRender;
    public UILabel messageLabel;
    public UILabel subscribeLabel;
    public UILabel subBtnLabel;
    public UIButton subscribeButton;
    #endregion

    #region properties
    #endregion

    #region methods

    /// <summary>
    /// Decided only by mail type: the with-subscription success type counts as subscribed.
    /// </summary>
    private bool hasSubscribed
    {
        get
        {
            return (maildata.type ==  MailType.MAIL_TYPE_SYSTEM_PAYMENT_DAILY_PACKAGE_WITH_SUBSCRIPTION_SUCCESS) ? true : false;
        }
    }

    private void UpdateUI()
    {
        UpdateMessage();
        UpdateReward();
    }

    private void UpdateMessage()
    {
        messageLabel.text = maildata.GetBodyString();
    }

    private void UpdateReward()
    {
        UpdateItems();
    }

    private void UpdateItems()
    {
        // When the feature is on but the platform check fails, subscribeTable is left in whatever
        // active state it already had.
        if (SubscriptionSystem.Instance.OpenSubscribe)
        {
            if (IsCorrectPlatformOrChannel())
            {
                subscribeTable.gameObject.SetActive(true);
                // The section text is the localization of the string stored under subKey in the
                // data table.
                subscribeLabel.text = Utils.XLAT(cachedTable["subKey"].ToString());
                if (hasSubscribed)
                {
                    subscribeButton.gameObject.SetActive(false);
                    subRewardsTable.gameObject.SetActive(true);
                    if (iapDailySubRewards != null)
                    {
                        UpdateRewardsItems(iapDailySubRewards, subRewardsTable);
                    }
                }
                else
                {
                    subscribeButton.gameObject.SetActive(true);
                    subRewardsTable.gameObject.SetActive(false);
                    subBtnLabel.text = Utils.XLAT("id_uppercase_subscribe");
                }
            }
        }
        else
        {
            subscribeTable.gameObject.SetActive(false);
        }

        // The daily rewards are built whatever happens to the subscription section.
        if (iapdDailyRewards != null)
        {
            UpdateRewardsItems(iapdDailyRewards, rewardsTable);
        }
    } 

    private bool IsCorrectPlatformOrChannel()
    {
        bool res = false;
        // True for the Google channel, the MJ1 define, iPhone players, and the macOS and Windows
        // editors.
        if (CustomDefine.GetChannel() == GOOGLE_CHANEL || CustomDefine.IsMJ1Define() || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            res = true;
        }
        else
        {
            res = false;
        }
        return res;
    }

    private void UpdateRewardsItems(IAPDailySuccessData data, UITable parent)
    {
        foreach (var item in data.items)
        {
            // NGUITools.AddChild parents the copy under the table, so no manual position or scale
            // reset is needed here.
            GameObject obj = NGUITools.AddChild(parent.gameObject, rewardRender);
            obj.SetActive(true);
            RewardRender render = obj.GetComponent<RewardRender>();

            SystemMessage.ItemReward itempPrint = new SystemMessage.ItemReward();
            // Converts the string item key into the internal id that the render looks up.
            DatabaseTools.UpdateData(item.Key, ref itempPrint.internalID);
            itempPrint.amount = item.Value;
            render.Feed(itempPrint);
            rewardsrenders.Add(render);
        }
    }

    private void Clean()
    {
        foreach (RewardRender render in rewardsrenders)
        {
            GameObject.Destroy(render.gameObject);
        }
        // Dropping the cached table makes the next OnShow read fresh data.
        cachedTable = null;
        iapdDailyRewards = null;
        iapDailySubRewards = null;
        rewardsrenders.Clear();
    }

    /// <summary>
    /// The chain is rewardsTable, then rewardsContentTable, then contentTable at the end of the
    /// frame; subRewardsTable leads to subscribeTable. Each handler fires only once.
    /// </summary>
    protected virtual void AddEventHandlers()
    {
        rewardsTable.onReposition += new UITable.OnReposition(HandleRewardsTableReposition);
        rewardsContentTable.onReposition += new UITable.OnReposition(HandleRewardsContentTableReposition);
        subRewardsTable.onReposition += new UITable.OnReposition(HandleSubRewardsTableReposition);
    }

    private void RemoveEventHandlers()
    {
        rewardsTable.onReposition = null;
        rewardsContentTable.onReposition = null;
        subRewardsTable.onReposition = null;
    }

    private void HandleSubRewardsTableReposition()
    {
        subRewardsTable.onReposition -= new UITable.OnReposition(HandleSubRewardsTableReposition);
        subscribeTable.repositionNow = true;
    }

    protected void HandleRewardsTableReposition()
    {
        rewardsTable.onReposition -= new UITable.OnReposition(HandleRewardsTableReposition);
        rewardsContentTable.repositionNow = true;
    }

    protected void HandleRewardsContentTableReposition()
    {
        rewardsContentTable.onReposition -= new UITable.OnReposition(HandleRewardsContentTableReposition);
        Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
    }

    public void OnSubscribeBtnPressed()
    {
        UIManager.inst.OpenPopup("SubscibePopup");
    }

    private void RepositionContentTable()
    {
        contentTable.repositionNow = true;
    }

    /// <summary>
    /// Wraps the value under an items key so the JSON matches IAPDailySuccessData. For example,
    /// {id_a: 2} becomes {items: {id_a: 2}}, which gives one entry with amount 2.
    /// </summary>
    private void DeserializeDailyRewards(out IAPDailySuccessData rewards, Hashtable hash, string key)
    {
        Hashtable table = new Hashtable();
        table.Add("items", hash[key]);
        string js = Utils.Object2Json(table);
        rewards = JsonReader.Deserialize<IAPDailySuccessData>(js);

    }

    #region BaseReportPopup implementations
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        cachedTable = param.hashtable["data"] as Hashtable;
        if (cachedTable == null)
        {
            return;
        }

        // Subscription rewards are read only when regular rewards exist; without rewards both stay
        // null and only the message and section state are set.
        if (cachedTable.ContainsKey("rewards"))
        {
            if(cachedTable.ContainsKey("subRewards"))
            {
                DeserializeDailyRewards(out iapDailySubRewards, cachedTable, "subRewards");
            }
            DeserializeDailyRewards(out iapdDailyRewards, cachedTable, "rewards");
        }

        UpdateUI();
        AddEventHandlers();
    }

    /// <summary>
    /// Clean runs last, after the handlers are removed and pending invokes stop.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandlers();
        CancelInvoke();
        Clean();
    }
    #endregion

    #endregion

    #region private members
    private Hashtable cachedTable;
    private IAPDailySuccessData iapdDailyRewards;
    private IAPDailySuccessData iapDailySubRewards;
    private List<RewardRender> rewardsrenders = new List<RewardRender>();
    #endregion
}
