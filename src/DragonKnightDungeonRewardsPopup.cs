/*
 * Lists the ranking rewards with a live countdown to the end of the ranking. OnShow stores the end
 * timestamp, subscribes to the per-second Oscillator event and builds one pooled row per
 * configured reward entry. OnHide unsubscribes and returns the rows. The countdown text is rebuilt
 * every second from the same end time.
 */
#region

using System.Collections.Generic;

#endregion

using UI;
using UnityEngine;

public class DragonKnightDungeonRewardsPopup : Popup {
    public UILabel rankFinishHint;
    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    //
    private long _rankFinishTime;
    private readonly Dictionary<int, DungeonRewardItemRenderer> _itemDict = new Dictionary<int, DungeonRewardItemRenderer>();
    private readonly GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        var parameter = orgParam as Parameter;
        if (parameter != null) {
            _rankFinishTime = parameter.rankFinishTime;
        }
        _itemPool.Initialize(itemPrefab, itemRoot);
        AddEventHandler();
        UpdateTips();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        RemoveEventHandler();
        ClearData();
    }
    
    public void OnCloseBtnPressed() {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void UpdateTips() {
        Dictionary<string, string> args = new Dictionary<string, string>();
        // The remaining time is the end time minus server time, formatted by Utils.FormatTime and
        // passed as parameter "1" of event_finishes_num.
        args.Add("1", Utils.FormatTime(_rankFinishTime - NetServerTime.inst.ServerTimestamp, true, false, true));
        this.rankFinishHint.text = I2.Loc.ScriptLocalization.GetWithPara("event_finishes_num", args, true);
    }
    
    private void UpdateUI() {
        ClearData();
        
        // Rows follow the config list's order and are keyed by index; a null list leaves the table
        // empty but still repositioned.
        var dungeonRankingRewardList = ConfigManager.inst.DB_DungeonRankingReward.GetDungeonRankingRewardInfoList();
        if (dungeonRankingRewardList != null) {
            for (int i = 0; i < dungeonRankingRewardList.Count; i++) {
                var rankRewardItemRenderer = CreateItemRenderer(dungeonRankingRewardList[i]);
                _itemDict.Add(i, rankRewardItemRenderer);
            }
        }
        Reposition();
    }

    private DungeonRewardItemRenderer CreateItemRenderer(DungeonRankingRewardInfo itemInfo) {
        var mGo = _itemPool.AddChild(table.gameObject);
        mGo.SetActive(true);
        var item = mGo.GetComponent<DungeonRewardItemRenderer>();
        item.SetData(itemInfo);
        return item;
    }
    
    /// <summary>
    /// Runs each row's own ClearData before hiding it and returning it to the pool. UpdateUI calls
    /// this first, so repeated builds do not stack rows.
    /// </summary>
    private void ClearData() {
        foreach (var data in _itemDict) {
            data.Value.ClearData();
            var mGo = data.Value.gameObject;
            mGo.SetActive(false);
            _itemPool.Release(mGo);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }
    
    private void Reposition() {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    #region events
    
    void OnSecondEvent(int time) {
        UpdateTips();
    }
    
    private void AddEventHandler() {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void RemoveEventHandler() {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }
    
    #endregion

    /// <summary>
    /// A server timestamp on the same clock as NetServerTime.inst.ServerTimestamp; the entry popup
    /// passes its ranking end time here.
    /// </summary>
    public class Parameter : PopupParameter {
        public long rankFinishTime;
    }
}
