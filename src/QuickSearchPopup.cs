/*
 * Requests nearby search results from the server on show and fills a pooled grid with them,
 * filtered by the selected category toggle. Results are decoded once into m_SearchedResults, and
 * each tab switch rebuilds the grid from that cached list. UpdateTabPageInfo clears the grid,
 * sorts the list, adds the matching items, counts results of each type and shows the tab's
 * empty-state tip if nothing matched. Item renderers are stored by location so ClearData can
 * return them to the pool. Hiding the popup drops both the results and the items.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UI;
using DB;

public class QuickSearchPopup : Popup
{
    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public UIToggle[] m_Categories;
    public GameObject[] m_Tips;
    public GameObject m_ItemPrefab;
    public GameObject m_ItemRoot;

    /// <summary>
    /// -1 means no tab has been applied yet. Resetting it in OnShow makes the next toggle event
    /// rebuild the page, even for the tab used last time.
    /// </summary>
    private int m_SelectedIndex = -1;
    /// <summary>
    /// Counts results with resource_type 15 (m_GveNum) and 9 (m_MonsterNum). Both are recounted on
    /// every rebuild and zeroed by ClearData.
    /// </summary>
    private int m_GveNum;
    private int m_MonsterNum;
    /// <summary>
    /// Stays false until the server reply is decoded, so empty-state tips stay hidden while the
    /// request is still pending.
    /// </summary>
    private bool isSearchedDataReady;
    /// <summary>
    /// Keyed by result location. Dictionary.Add throws if two results shown in the same tab share a
    /// location.
    /// </summary>
    private Dictionary<Coordinate, QuickSearchItemRenderer> m_ItemDict = new Dictionary<Coordinate, QuickSearchItemRenderer>();
    private List<QuickSearchResultDB> m_SearchedResults = new List<QuickSearchResultDB>();
    private GameObjectPool m_ItemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        m_ItemPool.Initialize(m_ItemPrefab, m_ItemRoot);
        m_SelectedIndex = -1;
        isSearchedDataReady = false;

        // Selects the first tab. ClearTabPageInfo then hides every tip so nothing shows before the
        // reply arrives.
        m_Categories[0].Set(true);

        ClearTabPageInfo();
        GetSearchedResults();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        m_SearchedResults.Clear();
        ClearData();
    }

    public void OnToggleValueChanged()
    {
        int selectedIdx = GetSelectedIndex();

        // GetSelectedIndex returns -1 when no toggle is on. Such events, and re-selecting the
        // current tab, are ignored.
        if (selectedIdx != m_SelectedIndex && selectedIdx >= 0)
        {
            m_SelectedIndex = selectedIdx;

            UpdateTabPageInfo(m_SelectedIndex);
        }
    }

    public void OnCloseButtonPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private int GetSelectedIndex()
    {
        for (int i = 0; i < m_Categories.Length; ++i)
        {
            if (m_Categories[i].value)
                return i;
        }

        return -1;
    }

    private void GetSearchedResults()
    {
        MessageHub.inst.GetPortByAction("map:findNearbyMonster").SendRequest(null, delegate (bool ret, object data)
        {
            if (ret)
            {
                // A destroyed Unity object compares equal to null. This stops the reply from
                // touching a popup that was destroyed while the request was in flight.
                if (null == this)
                {
                    return;
                }

                ArrayList resultArray = data as ArrayList;

                for (int i = 0; i < resultArray.Count; ++i)
                {
                    var searchedResult = new QuickSearchResultDB();
                    searchedResult.Decode(resultArray[i]);

                    m_SearchedResults.Add(searchedResult);
                }

                isSearchedDataReady = true;

                // Falls back to tab 0 when no toggle event has set an index yet.
                UpdateTabPageInfo(m_SelectedIndex >= 0 ? m_SelectedIndex : 0);
            }
        }, true);
    }

    private void UpdateTabPageInfo(int selectedIndex)
    {
        // Returns all current items to the pool and zeroes both counters, so counts never
        // accumulate across rebuilds.
        ClearTabPageInfo();

        // Sorts the cached list in place by ascending resource_level, so items appear lowest level
        // first.
        m_SearchedResults.Sort(delegate(QuickSearchResultDB a, QuickSearchResultDB b) 
            {
                return a.resource_level.CompareTo(b.resource_level);
            });

        // Every result is counted by type, but only those matching the tab become items.
        for (int i = 0; i < m_SearchedResults.Count; ++i)
        {
            ShowSearchedResultItems(selectedIndex, m_SearchedResults[i]);

            if (9 == m_SearchedResults[i].resource_type)
            {
                m_MonsterNum++;
            }
            else if (15 == m_SearchedResults[i].resource_type)
            {
                m_GveNum++;
            }
        }

        // Example: the reply holds three type-9 results and no type-15. On tab 1, m_GveNum is 0,
        // so tip 1 is shown while the grid stays empty.
        if (0 == m_SearchedResults.Count || // 没有搜索结果
            (m_MonsterNum <= 0 && 0 == selectedIndex) || // 没有搜索到野蛮人
            (m_GveNum <= 0 && 1 == selectedIndex)) // 没有搜索到战斗目标
        {
            // Before the reply the list is empty, so without this check the empty-state tip would
            // flash on open.
            if (isSearchedDataReady)
            {
                UpdateTipInfo(selectedIndex);
            }
        }

        Reposition();
    }

    private void ClearTabPageInfo()
    {
        for (int i = 0; i < m_Tips.Length; ++i)
        {
            m_Tips[i].gameObject.SetActive(false);
        }

        ClearData();
    }

    private void UpdateTipInfo(int selectedIndex)
    {
        if (selectedIndex <= (m_Categories.Length - 1) && selectedIndex >= 0)
        {
            // Indexes m_Tips with the toggle index, so tips must be ordered like m_Categories.
            m_Tips[selectedIndex].gameObject.SetActive(true);
        }
    }

    private void ShowSearchedResultItems(int selectedIndex, QuickSearchResultDB sr)
    {
        if (CanItemShow(selectedIndex, sr))
        {
            QuickSearchItemRenderer itemRenderer = CreateItemRenderer(selectedIndex, sr);
            m_ItemDict.Add(sr.location, itemRenderer);
        }
    }

    private QuickSearchItemRenderer CreateItemRenderer(int index, QuickSearchResultDB sr)
    {
        GameObject go = m_ItemPool.AddChild(m_Grid.gameObject);
        go.SetActive(true);
        QuickSearchItemRenderer itemRenderer = go.GetComponent<QuickSearchItemRenderer>();
        itemRenderer.SetData(index, sr);
        return itemRenderer;
    }

    private bool CanItemShow(int selectedIndex, QuickSearchResultDB searchedResult)
    {
        // The only mapping from tab to result type: tab 0 shows type 9 and tab 1 shows type 15.
        // Any other index shows nothing.
        if ((0 == selectedIndex && 9 == searchedResult.resource_type) || 
            (1 == selectedIndex && 15 == searchedResult.resource_type))
        {
            return true;
        }

        return false;
    }

    private void Reposition()
    {
        // Lays the grid out immediately and resets the scroll. Toggling the scroll view object
        // re-runs its OnDisable/OnEnable so it picks up the new bounds.
        m_Grid.repositionNow = true;
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
        m_ScrollView.gameObject.SetActive(false);
        m_ScrollView.gameObject.SetActive(true);
    }

    private void ClearData()
    {
        // Each shown item goes back to the pool before the dictionary is emptied.
        foreach (var item in m_ItemDict)
        {
            GameObject go = item.Value.gameObject;
            go.SetActive(false);
            m_ItemPool.Release(go);
        }

        m_ItemDict.Clear();
        m_ItemPool.Clear();

        m_MonsterNum = 0;
        m_GveNum = 0;
    }
}
