/*
 * Shows one past round's leaderboard. The header takes the round's date and time span from the
 * first row, and each row becomes a pooled PitExploreRankSlot in the grid, ranked by its 1-based
 * position. Calling SetData again releases every slot to the pool before rebuilding, so no rows
 * from an earlier list remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class PitExploreRankContainer : MonoBehaviour
{
    [SerializeField] private UILabel _labelRankTime;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private GameObject _itemRoot;

    private List<PitExplorePayload.PitRankDataWithTime> _rankInfoList;
    /// <summary>
    /// Slots currently shown, keyed by 0-based list index; ClearData uses this to return them to
    /// the pool.
    /// </summary>
    private Dictionary<int, PitExploreRankSlot> _itemDict = new Dictionary<int, PitExploreRankSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();


    public void SetData(List<PitExplorePayload.PitRankDataWithTime> rankInfoList)
    {
        _rankInfoList = rankInfoList;

        _itemPool.Initialize(_itemPrefab, _itemRoot);

        UpdateUI();
    }

    public void ClearData()
    {
        foreach (KeyValuePair<int, PitExploreRankSlot> item in _itemDict)
        {
            GameObject obj = item.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void UpdateUI()
    {
        // Old slots are released first, so repeated SetData calls do not stack rows.
        ClearData();

        if (_rankInfoList != null && _rankInfoList.Count > 0)
        {
            // All rows of one round share the same start and end times, so the first row stands
            // for the whole list.
            string rankDate = Utils.FormatTimeYYYYMMDD(_rankInfoList[0].startTime, "/");
            string beginRankTime = Utils.GetTimeHHMM(Utils.FormatTimeForSystemSetting(_rankInfoList[0].startTime));
            string endRankTime = Utils.GetTimeHHMM(Utils.FormatTimeForSystemSetting(_rankInfoList[0].endTime));

            _labelRankTime.text = string.Format("{0} {1} - {2}", rankDate, beginRankTime, endRankTime);

            for (int i = 0; i < _rankInfoList.Count; ++i)
            {
                // Rank is the index plus one, so the first row is rank 1.
                PitExploreRankSlot slot = CreateItemRenderer(i + 1, _rankInfoList[i]);
                _itemDict.Add(i, slot);
            }
        }
     
        Reposition();
    }

    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
    }

    private PitExploreRankSlot CreateItemRenderer(int rank, PitExplorePayload.PitRankDataWithTime pitRankDataWithTime)
    {
        GameObject obj = _itemPool.AddChild(_grid.gameObject);
        obj.SetActive(true);
        PitExploreRankSlot slot = obj.GetComponent<PitExploreRankSlot>();
        slot.SetData(rank, pitRankDataWithTime);
        return slot;
    }
}
