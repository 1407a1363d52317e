/*
 * Shows every dice reward configured for the current dice group as pooled slots in a scrolling
 * grid. On show, the pool is bound to its prefab and root. UpdateUI then returns any old slots,
 * filters the config list by the group id in DicePayload's TempDiceData, sorts it, and builds one
 * slot per row before laying out the grid. On hide, the slots go back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiceAllRewardPopup : UI.Popup
{
    [SerializeField]
    private UIScrollView _scrollView = null;
    [SerializeField]
    private UIGrid _grid = null;
    [SerializeField]
    private GameObject _itemPrefab = null;
    [SerializeField]
    private GameObject _itemRoot = null;

    /// <summary>
    /// Keyed by position in the sorted list.
    /// </summary>
    private Dictionary<int, DiceRewardSlot> _itemDict = new Dictionary<int, DiceRewardSlot>();

    private GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The pool must be initialized with the prefab and parent before UpdateUI asks it for
        // slots.
        _itemPool.Initialize(_itemPrefab, _itemRoot);
        UpdateUI();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    public void OnCloseBtnPressed()
    {
        UI.UIManager.inst.ClosePopup(this.ID);
    }

    private void UpdateUI()
    {
        ClearData();
        // FindAll returns a new list, so the sort below leaves the config's own list order
        // untouched.
        List<DiceMainInfo> data = ConfigManager.inst.DB_DiceMain.GetDiceMainList();
        if (data != null)
        {
            data = data.FindAll(x => x.groupId == DicePayload.Instance.TempDiceData.GroupId);
        }
        if (data != null && data.Count > 0)
        {
            // Score rows come first, because the reversed comparison puts true before false. Score
            // rows rise by number (for example 5, 10, 50). Other rows fall by rank, and equal
            // ranks rise by internalId.
            data.Sort((DiceMainInfo a, DiceMainInfo b) => 
            {
                if (a.IsScore != b.IsScore)
                {
                    return b.IsScore.CompareTo(a.IsScore);
                }
                else
                {
                    if (a.IsScore && b.IsScore)
                    {
                        return a.number.CompareTo(b.number);
                    }
                    else
                    {
                        if (a.rank == b.rank)
                        {
                            return a.internalId.CompareTo(b.internalId);
                        }
                        return b.rank.CompareTo(a.rank);
                    }
                } 
            });

            for (int i = 0; i < data.Count; i++)
            {
                // Each row becomes a RewardData built from a hash with the keys type, item_id and
                // amount, which are keys RewardData reads. No multiple key is given, so Multiple
                // stays 0.
                DiceRewardSlot slot = GenerateSlot(new DiceData.RewardData(Utils.Hash("type", data[i].isScore, "item_id", data[i].rewardId, "amount", data[i].number)));
                _itemDict.Add(i, slot);
            }
        }
        Reposition();
    }

    /// <summary>
    /// Deactivates every live slot and returns it to the pool before forgetting it. Runs both at
    /// the start of UpdateUI and on hide.
    /// </summary>
    private void ClearData()
    {
        System.Collections.Generic.Dictionary<int, DiceRewardSlot>.Enumerator itor = _itemDict.GetEnumerator();
        while (itor.MoveNext())
        {
            GameObject itemObj = itor.Current.Value.gameObject;
            itemObj.SetActive(false);
            _itemPool.Release(itemObj);
        }

        _itemDict.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// Lays the grid out at once, then resets the scroll position. Deactivating and reactivating
    /// the scroll view's object makes Unity run OnEnable again on its components.
    /// </summary>
    void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();

        _scrollView.ResetPosition();
        _scrollView.gameObject.SetActive(false);
        _scrollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Slot objects come from the pool as children of the grid's object and must carry a
    /// DiceRewardSlot component.
    /// </summary>
    private DiceRewardSlot GenerateSlot(DiceData.RewardData rewardData)
    {
        GameObject itemObj = _itemPool.AddChild(_grid.gameObject);
        itemObj.SetActive(true);
        DiceRewardSlot slot = itemObj.GetComponent<DiceRewardSlot>();
        slot.SetData(rewardData);
        return slot;
    }
}
