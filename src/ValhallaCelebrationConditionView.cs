/*
 * Lists how personal points are earned, one row per score config entry ordered by internalId, with
 * a divider under every row but the last. A status line shows the player's current points against
 * the personal maximum. Show rebuilds the rows and the status line; Hide returns the rows to the
 * pool. Rows are pooled and tracked by their list position.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class ValhallaCelebrationConditionView : MonoBehaviour
{
    [SerializeField] private UILabel _labelCurrentCondition;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    private Dictionary<int, ValhallaCelebrationConditionSlot> _itemDict = new Dictionary<int, ValhallaCelebrationConditionSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    #region Event
    public void Show()
    {
        UpdateUI();
    }

    public void Hide()
    {
        ClearData();
    }
    #endregion

    #region Function
    private void AddEventHandler()
    {
        DBManager.inst.DB_UserAllianceCelebration.onDataChanged -= OnUserAllianceCelebrationDataChanged;
        DBManager.inst.DB_UserAllianceCelebration.onDataChanged += OnUserAllianceCelebrationDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_UserAllianceCelebration.onDataChanged -= OnUserAllianceCelebrationDataChanged;
    }

    private void OnUserAllianceCelebrationDataChanged(DB.UserAllianceCelebrationData celebrationData)
    {
        if(celebrationData.AllianceId == PlayerData.inst.allianceId)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Always clears and rebuilds, so calling it again replaces the rows rather than adding to
    /// them.
    /// </summary>
    private void UpdateUI()
    {
        ClearData();

        List<ValhallaAllianceCelebrationScoreInfo> list = ConfigManager.inst.DB_AllianceCelebrationScore.GetInfoList();
        if (list != null)
        {
            // Sorts ascending by internalId, so the row order follows that id and not the order
            // the config returns.
            list.Sort((ValhallaAllianceCelebrationScoreInfo a, ValhallaAllianceCelebrationScoreInfo b) =>
            {
                return a.internalId.CompareTo(b.internalId);
            });

            for (int i = 0; i < list.Count; ++i)
            {
                ValhallaCelebrationConditionSlot slot = GenerateSlot();
                // The last row gets no divider. With four entries, rows 0, 1 and 2 show a line and
                // row 3 doesn't.
                slot.SetData(list[i].Description, i != list.Count - 1);
                _itemDict.Add(i, slot);
            }
        }
        Reposition();

        // Stays 0 when the player has no celebration record for the current alliance.
        long point = 0;
        DB.UserAllianceCelebrationData userAllianceCelebrationData = DB.DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid, PlayerData.inst.allianceId);
        if (userAllianceCelebrationData != null)
        {
            point = userAllianceCelebrationData.Point;
        }

        // Placeholder "0" is the player's points and "1" is the personal contribution maximum.
        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("0", point.ToString());
        para.Add("1", ValhallaPayload.Instance.MaxPersonalCelebrationContribution.ToString());
        _labelCurrentCondition.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_hall_points_received_status", para);
    }

    /// <summary>
    /// Deactivates and releases every row before emptying the dictionary and the pool.
    /// </summary>
    private void ClearData()
    {
        foreach (var icon in _itemDict)
        {
            MonoBehaviour item = icon.Value;
            GameObject go = item.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// Lays out the table immediately and resets the scroll view to the start of the list.
    /// </summary>
    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Initializes the pool each call, then returns an active condition row parented to the table.
    /// </summary>
    private ValhallaCelebrationConditionSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        ValhallaCelebrationConditionSlot slot = go.GetComponent<ValhallaCelebrationConditionSlot>();
        return slot;
    }
    #endregion
}
