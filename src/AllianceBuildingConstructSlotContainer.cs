using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The list of marches stationed in an alliance building (one numbered AllianceFortressSlotItem
/// row each), an empty slot to send more troops when joining is allowed, and, for fortresses and
/// temples, the super defense panel with its remaining time.
/// </summary>
public class AllianceBuildingConstructSlotContainer : MonoBehaviour
{
    public AllianceFortressSlotItem itemPrefab;
    public AllianceBuildingConstructEmptySlotItem emptyItem;
    public UIScrollView scroll;
    public UITable table;
    public GameObject superDefense;
    public UILabel remainTime;

    private readonly List<AllianceFortressSlotItem> _items = new List<AllianceFortressSlotItem>();
    private TileData _tileData;
    private bool _isAcMarch;
    private bool _showSuperDefend;

    /// <summary>
    /// The building the list is of; isAcMarch sends the empty slot's troops as alliance war marches.
    /// The super defense panel stays hidden until ShowSuperDefend.
    /// </summary>
    public void SetData(TileData tileData, bool isAcMarch = false)
    {
        _tileData = tileData;
        _isAcMarch = isAcMarch;
        if (emptyItem != null)
            emptyItem.isAcMarch = isAcMarch;
        _showSuperDefend = false;
        NGUITools.SetActive(superDefense, false);
    }

    /// <summary>
    /// One row per march id; canJoin appends the empty slot.
    /// </summary>
    public void SetData(List<long> marchIds, bool canJoin)
    {
        ClearItems();
        string state = GetBuildingState();
        NGUITools.SetActive(itemPrefab.gameObject, false);
        for (int i = 0; i < marchIds.Count; i++)
        {
            GameObject go = Utils.DuplicateGOB(itemPrefab.gameObject, table.transform);
            NGUITools.SetActive(go, true);
            AllianceFortressSlotItem item = go.GetComponent<AllianceFortressSlotItem>();
            item.OnOpenCallBackDelegate = OnOpenHandler;
            item.SetData(i + 1, marchIds[i], state);
            _items.Add(item);
        }
        if (emptyItem != null)
        {
            NGUITools.SetActive(emptyItem.gameObject, canJoin);
            // The empty slot stays the last row.
            emptyItem.transform.SetAsLastSibling();
        }
        table.Reposition();
        Utils.ExecuteInSecs(0.01f, delegate ()
        {
            if (scroll != null)
                scroll.ResetPosition();
        });
        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    /// <summary>
    /// Shows the super defense panel; for a fortress the defense is loaded and its leader marked.
    /// </summary>
    public void ShowSuperDefend()
    {
        _showSuperDefend = true;
        NGUITools.SetActive(superDefense, true);
        if (_tileData != null && _tileData.TileType == TileType.AllianceFortress && _tileData.FortressData != null)
        {
            SuperDefendPayload.Instance.SetData(_tileData.FortressData, _tileData);
            SuperDefendPayload.Instance.OnRefreshHandler = RefreshSuperDefend;
        }
        RefreshSuperDefend();
    }

    private void RefreshSuperDefend()
    {
        if (!_showSuperDefend || this == null)
            return;
        int leftTime = SuperDefendPayload.Instance.LeftTime;
        if (remainTime != null)
        {
            NGUITools.SetActive(remainTime.gameObject, leftTime > 0);
            if (leftTime > 0)
                remainTime.text = Utils.XLAT("march_mega_rally_time_remaining_status", 0, Utils.FormatTime(leftTime, false, false, true));
        }
        for (int i = 0; i < _items.Count; i++)
            _items[i].CheckLeader();
    }

    private string GetBuildingState()
    {
        if (_tileData == null)
            return string.Empty;
        if (_tileData.TileType == TileType.AllianceFortress)
            return _tileData.FortressData != null ? _tileData.FortressData.State : string.Empty;
        AllianceBuildingData building = AllianceBuildUtils.GetBuildingData(_tileData.TileType, _tileData.Location);
        return building != null ? building.State : string.Empty;
    }

    private void OnSecond(int time)
    {
        for (int i = 0; i < _items.Count; i++)
            _items[i].Refresh();
        if (_showSuperDefend)
            RefreshSuperDefend();
    }

    private void OnOpenHandler()
    {
        table.repositionNow = true;
        table.Reposition();
    }

    private void ClearItems()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].Clear();
            NGUITools.SetActive(_items[i].gameObject, false);
            _items[i].transform.parent = null;
            Destroy(_items[i].gameObject);
        }
        _items.Clear();
    }

    public void Clear()
    {
        ClearItems();
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
        if (_showSuperDefend)
            SuperDefendPayload.Instance.OnRefreshHandler = null;
        _showSuperDefend = false;
    }

    private void OnDestroy()
    {
        Clear();
    }
}
