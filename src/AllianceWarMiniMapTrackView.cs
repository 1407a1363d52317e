/*
 * A collapsible minimap panel listing the enemy alliances being tracked. Init keeps the caller's
 * id list, hides the frame, sets the header to the default alliance and loads its track. Expanding
 * rebuilds pooled slots sorted by world id and marks the default one. Choosing a slot collapses
 * the panel, which releases every slot. The header and the rows share one rule: the default is the
 * payload's tracked id when the list contains it, otherwise the first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

public class AllianceWarMiniMapTrackView : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelTrackingDescription;
    [SerializeField]
    private UISprite _spriteFrame;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _itemPrefab;

    /// <summary>
    /// The caller's list is stored as given; UpdateUI sorts it in place, so the caller sees the new
    /// order.
    /// </summary>
    private List<long> _trackedAllianceIdList;
    private bool _isAllianceWarMiniMapTrackViewExplanded = false;
    /// <summary>
    /// Keyed by list index and filled only for alliances with DB data, so keys can skip numbers.
    /// </summary>
    private Dictionary<int, AllianceWarMiniMapTrackSlot> _itemDict = new Dictionary<int, AllianceWarMiniMapTrackSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public bool IsAllianceWarMiniMapTrackViewExplanded => _isAllianceWarMiniMapTrackViewExplanded;

    public void Init(List<long> trackedAllianceIdList)
    {
        _trackedAllianceIdList = trackedAllianceIdList;
        NGUITools.SetActive(_spriteFrame.gameObject, false);
        NGUITools.SetActive(gameObject, true);
        UpdateMainUI();
        ClearData();
    }

    public void Show()
    {
        OnExpanded();
    }

    public void Hide()
    {
        OnCollapsed();
    }

    public void OnExpanded()
    {
        NGUITools.SetActive(_spriteFrame.gameObject, true);
        _isAllianceWarMiniMapTrackViewExplanded = true;
        UpdateArrow();
        UpdateUI();
        UpdateMainUI();
    }

    public void OnCollapsed()
    {
        NGUITools.SetActive(_spriteFrame.gameObject, false);
        _isAllianceWarMiniMapTrackViewExplanded = false;
        UpdateArrow();
        UpdateMainUI();
        ClearData();
    }

    /// <summary>
    /// Detaches the handler so that a pooled slot no longer calls this view. Each object is
    /// deactivated and released to the pool, then the dictionary and the pool are cleared.
    /// </summary>
    private void ClearData()
    {
        foreach (KeyValuePair<int, AllianceWarMiniMapTrackSlot> kvp in _itemDict)
        {
            kvp.Value.OnAllianceTracked -= OnAllianceTracked;
            GameObject itemObj = kvp.Value.gameObject;
            itemObj.SetActive(false);
            _itemPool.Release(itemObj);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// Setting repositionNow and calling Reposition lays out the grid at once, then the scroll view
    /// goes back to its start.
    /// </summary>
    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private AllianceWarMiniMapTrackSlot GenerateSlot()
    {
        // The pool is initialized with the prefab and grid on every call; the prefab is kept
        // inactive while the new child is activated.
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        _itemPrefab.SetActive(false);
        GameObject itemObj = _itemPool.AddChild(_grid.gameObject);
        itemObj.SetActive(true);
        AllianceWarMiniMapTrackSlot item = itemObj.GetComponent<AllianceWarMiniMapTrackSlot>();
        return item;
    }

    /// <summary>
    /// Reached only from a slot's non-default selection, which then collapses the panel and frees
    /// the slots.
    /// </summary>
    private void OnAllianceTracked(DB.AllianceData oppAllianceData)
    {
        if (oppAllianceData == null)
            return;

        OnCollapsed();
    }

    private void UpdateUI()
    {
        ClearData();
        if (_trackedAllianceIdList != null)
        {
            // Sorts by world id; an alliance missing from DB_Alliance compares equal to any other.
            _trackedAllianceIdList.Sort((long a, long b) =>
            {
                AllianceData aAllianceData = DBManager.inst.DB_Alliance.Get(a);
                AllianceData bAllianceData = DBManager.inst.DB_Alliance.Get(b);
                if (aAllianceData != null && bAllianceData != null)
                    return aAllianceData.worldId.CompareTo(bAllianceData.worldId);
                return 0;
            });
            var trackedAllianceId = AllianceWarPayload.Instance.GetTrackedAllianceId();
            // For example, with alliance A in world 5 and B in world 3 and a tracked id not in the
            // list, sorting gives B, A and B is marked. With an empty list the payload's id is
            // kept.
            var defaultShowAllianceId = (_trackedAllianceIdList.Contains(trackedAllianceId) || _trackedAllianceIdList.Count == 0) ?
                trackedAllianceId : _trackedAllianceIdList[0];
            for (int i = 0; i < _trackedAllianceIdList.Count; i++)
            {
                AllianceData oppAllianceData = DBManager.inst.DB_Alliance.Get(_trackedAllianceIdList[i]);
                if (oppAllianceData != null)
                {
                    var item = GenerateSlot();
                    item.SetData(oppAllianceData, defaultShowAllianceId == oppAllianceData.allianceId);
                    item.OnAllianceTracked += OnAllianceTracked;
                    _itemDict.Add(i, item);
                }
            }
        }
        Reposition();
    }

    private void UpdateMainUI()
    {
        // Reads Count directly, so Init must have been given a non-null list.
        if (_trackedAllianceIdList.Count <= 0)
        {
            _labelTrackingDescription.text = Utils.XLAT("alliance_warfare_no_tracking_yet_description");
        }
        else
        {
            var trackedAllianceId = AllianceWarPayload.Instance.GetTrackedAllianceId();
            var defaultShowAllianceId = (_trackedAllianceIdList.Contains(trackedAllianceId)) ?
                trackedAllianceId : _trackedAllianceIdList[0];
            var allianceData = DBManager.inst.DB_Alliance.Get(defaultShowAllianceId);
            if (allianceData != null)
            {
                _labelTrackingDescription.text = string.Format("K{0}.({1}){2}", allianceData.worldId, allianceData.allianceAcronym, allianceData.allianceName);
            }
            else
            {
                _labelTrackingDescription.text = Utils.XLAT("alliance_warfare_no_tracking_yet_description");
            }

            // Loads the track of the default alliance once for each time its id appears in the
            // list.
            foreach (var item in _trackedAllianceIdList)
            {
                if (item == defaultShowAllianceId)
                {
                    AllianceWarPayload.Instance.LoadTrack(
                        defaultShowAllianceId,
                        (bool ret, object data) =>
                        {
                            // Unity's overloaded null check skips the minimap update if the view
                            // was destroyed before the reply arrived.
                            if (ret && this != null)
                            {
                                MiniMapSystem.Instance.ShowAllianceWarEnemy();
                                AllianceWarPayload.Instance.SetTrackedAlliance(defaultShowAllianceId);
                            }
                        });
                }
            }
        }
    }

    private void UpdateArrow()
    {
        // Turns the child "Tracking/arrow" -90 degrees about z when expanded and back to 0 when
        // collapsed; nothing happens if it is missing.
        var arrow = transform.FindChild("Tracking/arrow");
        if (arrow != null) arrow.localRotation = Quaternion.Euler(0, 0, this._isAllianceWarMiniMapTrackViewExplanded ? -90 : 0);
    }
}
