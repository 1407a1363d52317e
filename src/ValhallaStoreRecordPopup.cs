/*
 * Lists history entries received from the server, one row per entry, and ValhallaStoreRecordSlot
 * fills each row from the entry's hashtable. OnShow casts the reply to an ArrayList. UpdateUI then
 * instantiates a fresh row for each element under the table and runs a short delayed layout pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class ValhallaStoreRecordPopup : Popup
{
    [SerializeField] GameObject _itemPrefab;
    [SerializeField] GameObject _noRecord;
    [SerializeField] UILabel _title;
    [SerializeField] UITable _table;
    [SerializeField] UIScrollView _scrollView;

    /// <summary>
    /// Entries of the server reply; each element is read as a Hashtable.
    /// </summary>
    private ArrayList _recordDataList;
    private ValhallaStoreType _type;

    public class Parameter : Popup.PopupParameter
    {
        public object data;
        public ValhallaStoreType type;
    }

    List<ValhallaStoreRecordSlot> _itemList= new List<ValhallaStoreRecordSlot>();

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        ValhallaStoreRecordPopup.Parameter parameter = orgParam as ValhallaStoreRecordPopup.Parameter;
        if (parameter != null)
        {
            _recordDataList = parameter.data as ArrayList;
            _type = parameter.type;
        }

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    private void UpdateUI()
    {
        // The no-record marker shows only when the list is empty.
        _noRecord.SetActive(_recordDataList.Count == 0);
        _title.text = _type == ValhallaStoreType.ValorCoin ? Utils.XLAT("alliance_hero_hall_store_history_title") : Utils.XLAT("alliance_hero_hall_store_history_title");
        for(int i =0; i < _recordDataList.Count; ++i)
        {
            Hashtable itemData = _recordDataList[i] as Hashtable;
            // Rows are created fresh rather than pooled. After parenting, the local position and
            // scale are reset so each row sits at its design size under the table.
            GameObject instance = UnityEngine.Object.Instantiate(_itemPrefab) as GameObject;
            instance.SetActive(true);
            instance.transform.parent = _table.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;

            ValhallaStoreRecordSlot slot = instance.GetComponent<ValhallaStoreRecordSlot>();
            slot.SetData(_type, itemData);
            _itemList.Add(slot);
        }
        // Layout waits 0.01 seconds so the table sees the new rows; any exception thrown in that
        // delayed call is discarded.
        Utils.ExecuteInSecs(0.01f, () =>
        {
            try
            {
                _table.Reposition();
                _scrollView.ResetPosition();
            }
            catch (Exception)
            { }
        });
    }

    /// <summary>
    /// Deactivates and destroys every row UpdateUI made, then empties the list.
    /// </summary>
    private void ClearData()
    {
        for(int i =0; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
            UnityEngine.Object.Destroy(_itemList[i].gameObject);
        }
        _itemList.Clear();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
