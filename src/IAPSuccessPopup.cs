/*
 * Confirms a purchase: OnShow turns the data table into IAPSuccessData through JSON, then builds
 * one reward render per item and one for gold. One-shot reposition callbacks then settle the
 * reward, message and content tables in order. Renders are tracked so a rebuild can destroy the
 * old ones first.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using Pathfinding.Serialization.JsonFx;

public class IAPSuccessPopup : BaseReportPopup
{
    /// <summary>
    /// Shape of the purchase data after JSON: item key to amount, plus a gold amount.
    /// </summary>
    public class IAPSuccessData
    {
        public Dictionary<string, int> items = new Dictionary<string, int>();
        public int gold_number;
    }
		
    #region public members
    public UITable rewardsTable;
    public UITable rewardsContentTable;
    public UITable contentTable;
    public UITable messageTable;
    public GameObject rewardRender;
    public UILabel messageLabel;
    #endregion

    #region properties
    #endregion

    #region methods
    private void UpdateUI()
    {
       UpdateReward();
       UpdateMessage();
    }

    private void UpdateMessage() {
        messageLabel.text = maildata.GetBodyString();
    }

    private void UpdateReward()
    {
        // Clearing first keeps a repeated show from stacking renders from an earlier purchase.
        Clean();
        rewardsContentTable.gameObject.SetActive(true);
        UpdateItems();
        UpdateGold();
        rewardsTable.repositionNow = true;
        contentTable.repositionNow = true;
    }

    private void UpdateItems()
    {
		foreach(var item in iapd.items) {
			GameObject obj = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
			obj.SetActive(true);
			RewardRender render = obj.GetComponent<RewardRender>();
			SystemMessage.ItemReward itempPrint = new SystemMessage.ItemReward();
			// The string key becomes the numeric internal id that the render uses for lookup.
			DB.DatabaseTools.UpdateData(item.Key, ref itempPrint.internalID);
			itempPrint.amount = item.Value;
			render.Feed(itempPrint);	
			rewardsrenders.Add(render);
		}
    }

    private void UpdateGold()
    {
        // A gold amount of 0 adds no render, so a purchase with items only lists just the items.
        if (iapd.gold_number != 0)
        {
            // Added after the items, so the gold render is the last child of the table.
            GameObject obj = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
            obj.SetActive(true);
            RewardRender render = obj.GetComponent<RewardRender>();
            SystemMessage.GoldReward gd = new SystemMessage.GoldReward();
            gd.amount = iapd.gold_number;
            render.Feed(gd);
            rewardsrenders.Add(render);
        }
    }

    private void Clean()
    {
        foreach (RewardRender render in rewardsrenders) {
            GameObject.Destroy(render.gameObject);
        }
        rewardsrenders.Clear();
    }

    /// <summary>
    /// Each handler removes itself after its first call. The rewards table triggers the content and
    /// message tables, and the content table then triggers the outer table at the end of the frame.
    /// </summary>
    protected virtual void AddEventHandlers()
    {
        rewardsTable.onReposition += new UITable.OnReposition(HandleRewardsTableReposition);
        rewardsContentTable.onReposition += new UITable.OnReposition(HandleRewardsContentTableReposition);
    }
    private void RemoveEventHandlers()
    {
        rewardsTable.onReposition = null;
        rewardsContentTable.onReposition -= new UITable.OnReposition(HandleRewardsContentTableReposition);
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
    /// The message table is laid out again here so it follows the new height of the reward list.
    /// </summary>
    protected void HandleRewardsTableReposition()
    {
        rewardsTable.onReposition -= new UITable.OnReposition(HandleRewardsTableReposition);
        rewardsContentTable.repositionNow = true;
		messageTable.repositionNow = true;

    }

    protected void HandleRewardsContentTableReposition()
    {
        rewardsContentTable.onReposition -= new UITable.OnReposition(HandleRewardsContentTableReposition);
        Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
    }

    private void RepositionContentTable()
    {
        contentTable.repositionNow = true;
    }

    #region BaseReportPopup implementations
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Unlike the other popups, the data table is serialized directly with no null check, so
        // its keys must match items and gold_number.
        string js = Utils.Object2Json(param.hashtable["data"]);
        iapd = JsonReader.Deserialize<IAPSuccessData>(js);
        UpdateUI();
        AddEventHandlers();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandlers();
        CancelInvoke();
    }
    #endregion

    #endregion

    #region private members
    private IAPSuccessData iapd;
    private List<RewardRender> rewardsrenders = new List<RewardRender>();
    #endregion
}
