using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rebuilds the list of chosen items from the shared pick dictionary on every Show, making one slot
/// per item with a positive count. The dialog calls it on open, on each change event and after a
/// successful send.
/// </summary>
public class ValhallaStoreSmelterView : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    /// <summary>
    /// Slots keyed by item id. Each id appears once in the dictionary, so the keys never repeat.
    /// </summary>
    private Dictionary<long, ValhallaStoreSmelterSlot> _itemDict = new Dictionary<long, ValhallaStoreSmelterSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public void Show()
    {
        ClearData();
        foreach (KeyValuePair<long, long> kvp in ValhallaPayload.Instance.SmelterItemDict)
        {
            // Entries with a count of zero or less stay in the dictionary but get no slot.
            if (kvp.Value > 0)
            {
                ValhallaStoreSmelterSlot itemObj = GenerateSlot();
                itemObj.SetData(kvp.Key, kvp.Value);
                _itemDict.Add(kvp.Key, itemObj);
            }
        }
        Reposition();
    }

    public void Hide()
    {
        ClearData();
    }

    private void ClearData()
    {
        foreach (KeyValuePair<long, ValhallaStoreSmelterSlot> kvp in _itemDict)
        {
            GameObject obj = kvp.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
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

    private ValhallaStoreSmelterSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject obj = _itemPool.AddChild(_table.gameObject);
        obj.SetActive(true);
        ValhallaStoreSmelterSlot ctrl = obj.GetComponent<ValhallaStoreSmelterSlot>();
        return ctrl;
    }
}
