/*
 * Builds the pick list for one category. "all" loads every config row, and any other id loads that
 * category's rows. Items the player owns none of are dropped, and a notice shows when nothing is
 * left.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class ValhallaStoreSmelterPickView : MonoBehaviour
{
    [SerializeField] private GameObject _objNoItem2Pick;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    /// <summary>
    /// Slots by position in the filtered list. Used only to release them.
    /// </summary>
    private Dictionary<int, ValhallaStoreSmelterPickSlot> _itemDict = new Dictionary<int, ValhallaStoreSmelterPickSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    
    public void Show(System.Object categoryId)
    {
        ClearData();
        
        List<AllianceHeroHallSmelterInfo> allSmelterInfo = new List<AllianceHeroHallSmelterInfo>();
        List<AllianceHeroHallSmelterInfo> availableSmelterInfo = new List<AllianceHeroHallSmelterInfo>();

        // The id is compared as text to detect "all". Any other value is unboxed as a long for the
        // category lookup.
        if(categoryId.ToString() == "all")
        {
            allSmelterInfo = ConfigManager.inst.DB_AllianceHeroHallSmelter.GetInfoList();
        }
        else
        {
            allSmelterInfo = ConfigManager.inst.DB_AllianceHeroHallSmelter.GetInfoListByCategoryId((long)categoryId );
        }

        if(allSmelterInfo != null)
        {
            for (int i = 0; i < allSmelterInfo.Count; i++)
            {
                long count = ItemBag.Instance.GetItemCount(allSmelterInfo[i].disbandItemId);
                // Only items with a positive bag count get a slot.
                if (count > 0)
                {
                    availableSmelterInfo.Add(allSmelterInfo[i]);
                }
            }
        }

        for (int i = 0; i < availableSmelterInfo.Count; i++)
        {
            ValhallaStoreSmelterPickSlot itemObj = GenerateSlot();
            itemObj.SetData(availableSmelterInfo[i]);
            _itemDict.Add(i,itemObj);
        }

        // The empty notice shows exactly when no slot was made.
        NGUITools.SetActive(_objNoItem2Pick,_itemDict.Count <= 0);        
        Reposition();
    }

    public void Hide()
    {
        ClearData();
    }

    private void ClearData()
    {
        foreach (KeyValuePair<int, ValhallaStoreSmelterPickSlot> kvp in _itemDict)
        {
            // Each slot drops its change-event subscription before its object goes back to the
            // pool.
            kvp.Value.ClearData();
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

    private ValhallaStoreSmelterPickSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject obj = _itemPool.AddChild(_table.gameObject);
        obj.SetActive(true);
        ValhallaStoreSmelterPickSlot ctrl = obj.GetComponent<ValhallaStoreSmelterPickSlot>();
        return ctrl;
    }
}
