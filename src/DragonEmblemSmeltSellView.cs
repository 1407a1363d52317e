/*
 * Lists the emblems currently marked for smelting and lets each mark be cancelled. The view builds
 * one pooled sell slot per entry in the manager's smelter dictionary and skips counts of zero or
 * less. A slot's cancel button deletes its entry and pushes a smelt-change event carrying the
 * emblem's config info, which redraws the pick slots. This view does not subscribe to that event,
 * so its own rows stay as built until Show runs again.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemSmeltSellSlot : MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemIcon;
    [SerializeField]
    private UILabel _labelItemCount;
    private long _itemId;

    public void SetData(long itemId, long itemCount)
    {
        _itemId = itemId;
        _itemIcon.SetData(itemId, string.Empty, true);
        _labelItemCount.text = itemCount.ToString();
    }

    public void OnCancelClick()
    {
        // Removes the whole entry rather than one unit, so the item's full marked count is
        // cancelled at once.
        DragonEmblemManager.Instance.SmelterItemDict.Remove(_itemId);
        // The emblem config is looked up by item ID because listeners of the change event receive
        // an emblem info object, not an ID.
        DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(_itemId);
        DragonEmblemManager.Instance.PushSmelterDataChange(emblemInfo);
    }
}

public class DragonEmblemSmeltView : MonoBehaviour
{
    [SerializeField] 
    private UIScrollView _scrollView;
    [SerializeField] 
    private UITable _table;
    [SerializeField] 
    private GameObject _itemPrefab;

    private Dictionary<long, DragonEmblemSmeltSellSlot> _itemDict = new Dictionary<long, DragonEmblemSmeltSellSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public void Show()
    {
        ClearData();
        foreach (var pair in DragonEmblemManager.Instance.SmelterItemDict)
        {
            // Entries with a count of 0 or less stay in the dictionary but get no row.
            if (pair.Value <= 0)
            {
                continue;
            }
            DragonEmblemSmeltSellSlot sellSlot = GenerateSlot();
            sellSlot.SetData(pair.Key, pair.Value);
            // Keys come from the smelter dictionary, so they are unique and Add cannot meet a
            // duplicate.
            _itemDict.Add(pair.Key, sellSlot);
        }
        Reposition();
    }

    public void Hide()
    {
        ClearData();
    }

    private void ClearData()
    {
        foreach (var slotPair in _itemDict)
        {
            GameObject go = slotPair.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private DragonEmblemSmeltSellSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        DragonEmblemSmeltSellSlot sellSlot = go.GetComponent<DragonEmblemSmeltSellSlot>();
        return sellSlot;
    }
}
