/*
 * Popup that shows the tracked positions of an opposing alliance's members during an alliance war
 * and lets the player start or refresh tracking. OnShow takes the opposing alliance id from its
 * parameter, subscribes to a per-second tick and calls UpdateUI, which rebuilds the member slots,
 * the alliance header and the bottom panel from AllianceWarPayload's track data. The tick
 * refreshes only the bottom panel's texts, button state and cost color. OnHide unsubscribes,
 * restores the cost label color and returns the slots to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using I2.Loc;
using UI;

public class AllianceWarTrackPopup : Popup {
    [SerializeField]
    private AllianceSymbol _allianceSymbol;
    [SerializeField]
    private UILabel _labelAllianceName;
    [SerializeField]
    private UILabel _labelLeaderName;
    [SerializeField]
    private UILabel _labelAllianceMemberCount;
    [SerializeField]
    private GameObject _objTrack;
    [SerializeField]
    private GameObject _objTracked;
    [SerializeField]
    private UILabel _labelTrackDescription;
    [SerializeField]
    private UILabel _labelTrackCost;
    [SerializeField]
    private UILabel _labelTrackingDescription1;
    [SerializeField]
    private UILabel _labelTrackingDescription2;
    [SerializeField]
    private UILabel _labelTrackingDescription3;
    [SerializeField]
    private UILabel _labelTrackingRefresh;
    [SerializeField]
    private UIButton _buttonTrackingRefresh;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _itemPrefab;

    /// <summary>
    /// Slots keyed by their index in the member list; rebuilt from scratch on every UpdateUI.
    /// </summary>
    private Dictionary<int, AllianceWarTrackSlot> _itemDict = new Dictionary<int, AllianceWarTrackSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    private Dictionary<string, string> keyParam = new Dictionary<string, string>();
    /// <summary>
    /// Cost label color captured on show, used to undo the red shown when gold is short.
    /// </summary>
    private Color _trackCostOriginColor;
    private long _oppAllianceId;

    public class Parameter : PopupParameter {
        public long oppAllianceId;
    }

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        Parameter parameter = orgParam as Parameter;
        // Without a Parameter the previous opposing alliance id is kept.
        if (parameter != null) {
            _oppAllianceId = parameter.oppAllianceId;
        }
        // Captured before UpdateUI can turn the label red, so the original color is what gets
        // restored.
        _trackCostOriginColor = _labelTrackCost.color;
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        RemoveEventHandler();
        _labelTrackCost.color = _trackCostOriginColor;
        ClearData();
    }

    public void OnCloseClicked() {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnRefreshClicked() {
        // Reloads the track data for the opposing alliance and redraws only on success.
        AllianceWarPayload.Instance.LoadTrack(_oppAllianceId, (ret, data) => {
            if (ret) {
                UpdateUI();
            }
        });
    }
    public void OnTrackClicked() {
        // Gold is checked before the war state: a player without enough gold is sent to the store,
        // and the popup closed, even before the war starts.
        if (!AllianceWarPayload.Instance.TrackData.IsGoldEnough2Track) {
            OperationTrace.TraceClickGetMoreButton(name);
            OnCloseClicked();
            Utils.ShowIAPStore();
            return;
        }
        if (!AllianceWarPayload.Instance.IsAllianceWarStarted) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_trace_not_ready"));
            return;
        }
        // Starting a track redraws the whole popup on success, since the slots switch from unknown
        // to known locations.
        AllianceWarPayload.Instance.StartTrack(_oppAllianceId, (ret, data) => {
            if (ret) {
                UpdateUI();
            }
        });
    }

    /// <summary>
    /// Hides each slot and gives it back to the pool before emptying the dictionary.
    /// </summary>
    private void ClearData() {
        foreach (var kvp in _itemDict) {
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition() {
        _grid.repositionNow = true;
        _grid.Reposition();
        // Resets the scroll view so the rebuilt list starts at its top.
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Takes a slot from the pool under the grid, with the prefab set inactive and the instance
    /// shrunk to 88 percent of its scale before being shown.
    /// </summary>
    private AllianceWarTrackSlot GenerateSlot() {
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        _itemPrefab.SetActive(false);
        var go = _itemPool.AddChild(_grid.gameObject);
        go.transform.localScale = go.transform.localScale * 0.88f;
        go.SetActive(true);
        var slot = go.GetComponent<AllianceWarTrackSlot>();
        return slot;
    }

    private void UpdateUI() {
        ShowMemberContent();
        ShowMainContent();
        UpdateBottomContent();
        // The elapsed-time text is refreshed here only, not on the per-second tick.
        UpdateBottomContentOnce();
    }

    private void ShowMemberContent() {
        // Clears first so repeated refreshes don't stack slots; a null member list leaves the grid
        // empty but still repositions it.
        ClearData();
        var memberDatas = AllianceWarPayload.Instance.TrackData.MemberDataList;
        if (memberDatas != null) {
            for (int i = 0; i < memberDatas.Count; i++) {
                var slot = GenerateSlot();
                slot.SetData(memberDatas[i]);
                _itemDict.Add(i, slot);
            }
        }
        Reposition();
    }

    private void ShowMainContent() {
        // The header stays unchanged when the alliance is not in the local alliance table.
        var data = DBManager.inst.DB_Alliance.Get(_oppAllianceId);
        if (data != null) {
            _allianceSymbol.SetSymbols(data.allianceSymbolCode);
            _labelAllianceName.text = data.allianceFullName;
            // The leader label is looked up through the track data by the alliance creator's id.
            _labelLeaderName.text = AllianceWarPayload.Instance.TrackData.GetByTrackingName(data.creatorId);
            _labelAllianceMemberCount.text = data.memberCount.ToString();
        }
    }

    private void AddEventHandler() {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void RemoveEventHandler() {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }

    /// <summary>
    /// Fires once a second while the popup is shown; the int argument is not used.
    /// </summary>
    private void OnSecondEvent(int time) {
        UpdateBottomContent();
    }

    /// <summary>
    /// Shows the time since the last refresh in its largest whole unit, with a one-minute floor.
    /// For 90000 seconds day is 1; for 7300 seconds day is 0 and hour is 2; for 30 seconds min is
    /// 0, so "1" minute is shown.
    /// </summary>
    private void UpdateBottomContentOnce() {
        var diffTime = NetServerTime.inst.ServerTimestamp - AllianceWarPayload.Instance.TrackData.LastRefreshTime;
        var day = diffTime / 3600 / 24;
        var hour = diffTime / 3600 % 24;
        var min = diffTime % 3600 / 60;
        keyParam.Clear();
        if (day > 0) {
            keyParam.Add("0", day.ToString() + Utils.XLAT("chat_time_day"));
        } else if (hour > 0) {
            keyParam.Add("0", hour.ToString() + Utils.XLAT("chat_time_hour"));
        } else {
            keyParam.Add("0", (min > 0 ? min.ToString() : "1") + Utils.XLAT("chat_time_min"));
        }
        _labelTrackingDescription1.text = ScriptLocalization.GetWithPara("alliance_warfare_tracking_time_cd", keyParam, true);
    }
    private void UpdateBottomContent() {
        // Exactly one of the track and tracked panels is shown, chosen by whether tracking is
        // active.
        NGUITools.SetActive(_objTrack, !AllianceWarPayload.Instance.TrackData.IsTracking);
        NGUITools.SetActive(_objTracked, AllianceWarPayload.Instance.TrackData.IsTracking);
        if (!AllianceWarPayload.Instance.TrackData.IsTracking) {
            keyParam.Clear();
            keyParam.Add("0", AllianceWarPayload.Instance.TrackData.TrackingDuration.ToString());
            _labelTrackDescription.text = ScriptLocalization.GetWithPara("alliance_warfare_view_position_description", keyParam, true);
            _labelTrackCost.text = AllianceWarPayload.Instance.TrackData.TrackCost.ToString();
            _labelTrackingRefresh.text = Utils.XLAT("id_uppercase_refresh");
        } else {
            _labelTrackingDescription2.text = Utils.XLAT("alliance_warfare_position_see_description");
            keyParam.Clear();
            keyParam.Add("0", AllianceWarPayload.Instance.TrackData.StartTracker);
            // Remaining tracking time is the end time minus the current server time, formatted for
            // display.
            keyParam.Add("1", Utils.FormatTime(AllianceWarPayload.Instance.TrackData.TrackEndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
            _labelTrackingDescription3.text = ScriptLocalization.GetWithPara("alliance_warfare_tracking_notice", keyParam, true);
            // While the refresh cooldown runs the button text carries the seconds left, e.g. 45
            // seconds gives the refresh text followed by "(45)".
            var remainSeconds = AllianceWarPayload.Instance.TrackData.NextRefreshTime - NetServerTime.inst.ServerTimestamp;
            if (remainSeconds > 0) {
                _labelTrackingRefresh.text = string.Format("{0}({1})", Utils.XLAT("id_uppercase_refresh"), remainSeconds);
            } else {
                _labelTrackingRefresh.text = Utils.XLAT("id_uppercase_refresh");
            }
        }
        // In both panels the refresh button unlocks once server time reaches the next refresh
        // time.
        _buttonTrackingRefresh.isEnabled = NetServerTime.inst.ServerTimestamp >= AllianceWarPayload.Instance.TrackData.NextRefreshTime;
        // Recolored on each tick so the cost turns red or back as the gold check changes.
        if (!AllianceWarPayload.Instance.TrackData.IsGoldEnough2Track) {
            _labelTrackCost.color = Color.red;
        } else {
            _labelTrackCost.color = _trackCostOriginColor;
        }
    }
}
