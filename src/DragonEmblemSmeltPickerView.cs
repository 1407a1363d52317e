/*
 * Builds a pooled list of pick slots for one emblem type. Show clears earlier slots, asks the
 * emblem manager for the matching emblems and creates one slot per entry. It then toggles the
 * empty-state object and lays out the table. Hide only clears. ClearData detaches each slot from
 * the smelt-change event before pooling it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DragonEmblemSmeltPickerView : MonoBehaviour
{
    [SerializeField] 
    private GameObject _objNoItem2Pick;
    [SerializeField] 
    private UIScrollView _scrollView;
    [SerializeField] 
    private UITable _table;
    [SerializeField] 
    private GameObject _itemPrefab;

    private Dictionary<int, DragonEmblemSmeltPickSlot> _itemDict = new Dictionary<int, DragonEmblemSmeltPickSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public void Show(long type)
    {
        ClearData();
        List<DragonEmblemInfo> filterList = DragonEmblemManager.Instance.GetSmeltInfoList(type);
        for (int i = 0; i < filterList.Count; ++i)
        {
            DragonEmblemSmeltPickSlot slot = GenerateSlot();
            slot.SetData(filterList[i]);
            // Keyed by list position 0..n-1. Positions restart at 0 on every Show, which works
            // because ClearData has already emptied the dictionary.
            _itemDict.Add(i, slot);
        }
        // The empty-state object shows only when the manager returned no emblems for this type.
        NGUITools.SetActive(_objNoItem2Pick, _itemDict.Count <= 0);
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
            slotPair.Value.ClearData();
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
        // The table is laid out before the scroll view resets, so the reset uses the rebuilt rows.
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private DragonEmblemSmeltPickSlot GenerateSlot()
    {
        // Initialize runs before every AddChild with the same prefab and parent.
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        DragonEmblemSmeltPickSlot slot = go.GetComponent<DragonEmblemSmeltPickSlot>();
        return slot;
    }
}
