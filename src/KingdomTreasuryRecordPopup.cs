/*
 * Lists kingdom treasury distribution or tax records, newest first. OnShow reads the record type
 * and array from Parameter and initializes the pool. ShowRecordContent then sets the title by
 * type, returns old rows to the pool, pairs each entry with its time, sorts them, and creates one
 * KingdomTreasuryRecordItemRenderer per entry. Table layout and the scroll reset run after a 0.01
 * second delay, and OnHide returns all rows to the pool.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UI;

public class KingdomTreasuryRecordPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public string recordType;
        public ArrayList recordData = null;
    }

    public GameObject noRecordNode;

    public UILabel panelTitle;
    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;

    private string _recordType;
    /// <summary>
    /// Each entry is expected to be a Hashtable with a time field plus the fields the row renderer
    /// reads.
    /// </summary>
    private ArrayList _recordData = null;

    private Dictionary<int, KingdomTreasuryRecordItemRenderer> _itemDict = new Dictionary<int, KingdomTreasuryRecordItemRenderer>();

    private GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _recordType = param.recordType;
            _recordData = param.recordData;
        }

        _itemPool.Initialize(itemPrefab, itemRoot);

        ShowRecordContent();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        ClearData();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void ShowRecordContent()
    {
        if (_recordType == "assign_log")
        {//分配记录
            panelTitle.text = Utils.XLAT("throne_treasury_uppercase_distribution_history");
        }
        else
        {//征税记录
            panelTitle.text = Utils.XLAT("throne_treasury_uppercase_tax_history");
        }

        ClearData();

        if (_recordData != null)
        {
            List<KeyValuePair<long, Hashtable>> recordDataSorted = new List<KeyValuePair<long, Hashtable>>();

            for (int i = 0; i < _recordData.Count; ++i)
            {
                // An entry that isn't a Hashtable is still kept, with time 0 so it sorts last; its
                // row stays blank because the renderer returns early on null data.
                Hashtable logInfoData = _recordData[i] as Hashtable;
                long logTime = 0L;

                if (logInfoData != null)
                {
                    DB.DatabaseTools.UpdateData(logInfoData, "time", ref logTime);
                }

                recordDataSorted.Add(new KeyValuePair<long, Hashtable>(logTime, logInfoData));
            }

            //按照时间逆序排列
            recordDataSorted.Sort((a, b) => b.Key.CompareTo(a.Key));

            // The list is now in descending time order, so times 100, 300 and 200 come out as 300,
            // 200, 100. List.Sort isn't stable, so records with equal times may appear in either
            // order.
            for (int i = 0; i < recordDataSorted.Count; ++i)
            {
                KingdomTreasuryRecordItemRenderer itemRenderer = CreateItemRenderer(_recordType, recordDataSorted[i].Key, recordDataSorted[i].Value);
                // Keys match each row's position in the sorted list.
                _itemDict.Add(i, itemRenderer);
            }
        }

        // The no-record node shows only for a null or empty array; a non-empty array of unreadable
        // entries still hides it.
        NGUITools.SetActive(noRecordNode, _recordData == null || !(_recordData.Count > 0));
        Utils.ExecuteInSecs(0.01f, ()=>{
            Reposition();
            return;
        });
    }

    private void ClearData()
    {
        foreach (var kvp in _itemDict)
        {
            GameObject go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();
        // Turning the scroll view object off and on after the reset runs OnDisable and OnEnable on
        // its components with the new layout in place.
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    private KingdomTreasuryRecordItemRenderer CreateItemRenderer(string recordType, long recordTime, Hashtable recordData)
    {
        GameObject newGo = _itemPool.AddChild(table.gameObject);
        newGo.SetActive(true);

        KingdomTreasuryRecordItemRenderer itemRenderer = newGo.GetComponent<KingdomTreasuryRecordItemRenderer>();
        itemRenderer.SetData(recordType, recordTime, recordData);

        return itemRenderer;
    }
}
