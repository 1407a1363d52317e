/*
 * Loads the ruler's gift log from the server when shown and rebuilds a scrolling list of
 * announcement rows from it, newest first. OnShow hides the template and sends the request. The
 * callback stores the returned Hashtable and calls UpdateUI, which destroys old rows, turns each
 * entry into a HistoryData, sorts them, and clones the template once per entry with a formatted
 * time and a localized sentence. Layout is deferred: a dirty flag makes the next LateUpdate
 * reposition the table and reset the scroll view.
 */
using UI;
using I2.Loc;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WonderGiftHistoryPopup : Popup
{
    [SerializeField]
    protected WonderGiftHistoryItem m_template;
    [SerializeField]
    protected UITable m_container;
    [SerializeField]
    protected UIScrollView m_scrollView;
    [SerializeField]
    protected GameObject m_rootNoLogTip;

    /// <summary>
    /// The log as returned by the server, keyed by send time; each value is a Hashtable holding
    /// sender_name, receiver_name and package_id.
    /// </summary>
    protected Hashtable m_historyData;
    /// <summary>
    /// Every cloned row, kept so that the next rebuild can destroy them all.
    /// </summary>
    protected List<WonderGiftHistoryItem> m_allHistoryItem = new List<WonderGiftHistoryItem>();
    /// <summary>
    /// Set after the list is rebuilt, and consumed once in LateUpdate.
    /// </summary>
    protected bool m_layoutDirty;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        m_template.gameObject.SetActive(false);

        RequestManager.inst.SendRequest("wonder:loadKingGiftLog", null, onRequestCallBack, true);
    }

    protected void onRequestCallBack(bool result, object data)
    {
        // On failure nothing changes, so rows from an earlier load stay on screen.
        if(result == true)
        {
            m_historyData = data as Hashtable;
            UpdateUI();
        }
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    /* Fuction */
    protected void UpdateUI()
    {
        UpdateHistoryList();
    }
    /* 公告排序:
     * 最新送出貢賜首先出現
     */
    protected class HistoryData {
        public long sendTime;
        public string senderName;
        public string receiverName;
        public string packageName;
    }
    /// <summary>
    /// Compares b against a, so the order is descending: times 300, 100 and 200 come out as 300,
    /// 200, 100.
    /// </summary>
    protected int HistoryDataSorFunc(HistoryData a, HistoryData b)
    {
        return b.sendTime.CompareTo(a.sendTime);
    }

    protected void UpdateHistoryList()
    {
        DestroyAllHistoryItem();

        if(m_historyData == null)
        {
            return;
        }

        List<HistoryData> dataList = new List<HistoryData>();
        var itr = m_historyData.GetEnumerator();
        while(itr.MoveNext())
        {
            HistoryData d = new HistoryData();
            // A key that doesn't parse leaves sendTime at 0, which sorts that entry to the end.
            long.TryParse(itr.Key.ToString(), out d.sendTime);
            var item = itr.Value as Hashtable;
            d.senderName = item["sender_name"].ToString();
            d.receiverName = item["receiver_name"].ToString();
            long packageId = 0;
            long.TryParse(item["package_id"].ToString(), out packageId);
            var packageData = ConfigManager.inst.DB_WonderPackage.Get(packageId);
            // When the package id isn't in the config table, packageName stays null and the
            // sentence gets no package name.
            if(packageData != null)
            {
                d.packageName = ScriptLocalization.Get(packageData.name, true);
            }
            dataList.Add(d);
        }

        dataList.Sort(HistoryDataSorFunc);
        bool bAdd = false;
        foreach(var d in dataList)
        {
            var item = AddHistoryItem();

            string time = Utils.FormatTimeForMail(d.sendTime);
            // Placeholders for the localized template: "0" is the sender, "1" the receiver and "2"
            // the package name.
            var dic = new Dictionary<string, string> 
            {
                {"0", d.senderName}, {"1", d.receiverName}, {"2", d.packageName}
            };
            string message = ScriptLocalization.GetWithPara("throne_royal_pakage_announcement", dic, true);
            item.setData(time, message);

            bAdd = true;
        }

        // The empty-log tip shows only when no row was added, including when the returned table
        // has no entries.
        m_rootNoLogTip.SetActive(!bAdd);

        m_layoutDirty = true;
    }


    protected void LateUpdate()
    {
        if(m_layoutDirty)
        {
            // dirty flag on me
            m_layoutDirty = false;
            // The table is repositioned first. The scroll view is then reset and its momentum
            // cleared while movement is briefly unrestricted, and vertical movement is restored,
            // so the list lands at its start with no leftover scrolling.
            m_container.repositionNow = true;
            m_container.Reposition();

            //inertia trick...
            m_scrollView.movement = UIScrollView.Movement.Unrestricted;
            m_scrollView.ResetPosition();
            m_scrollView.currentMomentum = Vector3.zero;
            m_scrollView.movement = UIScrollView.Movement.Vertical;
        }
    }

    protected void DestroyAllHistoryItem()
    {
        foreach(var item in m_allHistoryItem)
        {
            // Unity's bool conversion skips rows whose objects were already destroyed.
            if(item)
            {
                GameObject.Destroy(item.gameObject);
            }
        }
        m_allHistoryItem.Clear();
    }
    protected WonderGiftHistoryItem AddHistoryItem()
    {
        // The template stays inactive, so each clone is parented under the table, given unit scale
        // and activated here.
        var newGo = GameObject.Instantiate(m_template.gameObject) as GameObject;
        newGo.transform.SetParent(m_container.transform);
        newGo.transform.localScale = Vector3.one;
        newGo.SetActive(true);
        var item = newGo.GetComponent<WonderGiftHistoryItem>();
        m_allHistoryItem.Add(item);
        return item;
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
