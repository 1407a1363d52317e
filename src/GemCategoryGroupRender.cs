/*
 * Shows one named group of gem configs as a grid of GemHandbookComponent icons and keeps one of
 * them selected. FeedData clears the old icons, then clones the template once per config.
 * Selecting an icon moves the highlight, shows it in detailedInfoRender and raises OnItemSelected.
 * SetFirstAsDefault selects the first icon programmatically, and ClearData destroys every icon and
 * unhooks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Usage:
/// The gameobject that render data in GemHandbookDlg.
/// </summary>
public class GemCategoryGroupRender : MonoBehaviour
{
    public class Parameter
    {
        public string groupName;
        public List<ConfigEquipmentGemInfo> dataList;
    }

    public UILabel groupName;
    public UIGrid grid;
    public GameObject iconTemplete;
    public GemDetailedInfoRender detailedInfoRender;

    List<ConfigEquipmentGemInfo> dataList;
    List<GemHandbookComponent> componentList = new List<GemHandbookComponent>();
    GemHandbookComponent current;

    public event Action<GemHandbookComponent> OnItemSelected;

    public void FeedData(Parameter param)
    {
        if (null != param)
        {
            ClearData();
            ClearGrid();
            // The list is copied, so ClearData later calling Clear on it leaves the caller's
            // list intact.
            dataList = new List<ConfigEquipmentGemInfo>(param.dataList);
            groupName.text = param.groupName;
            UpdateUI();
        }
        else
        {
            D.error("Parameter can not be null !");
        }
    }

    void UpdateUI()
    {
        for(int i = 0; i < dataList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, iconTemplete.gameObject);
            GemHandbookComponent component = go.GetComponent<GemHandbookComponent>();
            component.OnSelectedHandler += OnSelectedHandler;
            componentList.Add(component);

            // Activated before FeedData so the clone is live when it receives its data.
            NGUITools.SetActive(go, true);
            component.FeedData(dataList[i]);
        }
        grid.repositionNow = true;
        // The details panel is hidden only if nothing has been selected yet; ClearData does not
        // reset current, so a previous selection keeps it visible.
        if (null == current)
        {
            detailedInfoRender.gameObject.SetActive(false);
        }
    }

    public void SetFirstAsDefault()
    {
        if(componentList.Count > 0)
        {
            // current is set before the handler runs, so the handler takes its same-ID branch and
            // just highlights it, then shows the details and raises OnItemSelected.
            current = componentList[0];
            OnSelectedHandler(current);
        }
    }

    /// <summary>
    /// Returns a copy, so callers cannot add or remove icons from the internal list.
    /// </summary>
    public List<GemHandbookComponent> GetCompnents()
    {
        List<GemHandbookComponent> components = new List<GemHandbookComponent>();
        for (int i = 0; i < componentList.Count; i++)
        {
            components.Add(componentList[i]);
        }
        return components;
    }

    void OnSelectedHandler(GemHandbookComponent selected)
    {
        if(null == current)
        {
            current = selected;
            current.Select = true;
        }
        else if(current.gemConfigInfo.ID != selected.gemConfigInfo.ID)
        {
            current.Select = false;
            current = selected;
            current.Select = true;
        }
        else
        {
            current.Select = true;
        }
        detailedInfoRender.gameObject.SetActive(true);
        detailedInfoRender.Show(current);
        if (null != OnItemSelected)
        {
            OnItemSelected(current);
        }
    }

    public void ClearData()
    {
        if(dataList != null)
        {
            dataList.Clear();
            dataList = null;
        }

        if(componentList.Count > 0)
        {
            for (int i = 0; i < componentList.Count; i++)
            {
                componentList[i].gameObject.SetActive(false);
                // Detached and deactivated before Destroy, which Unity defers to the end of the
                // frame, so the grid no longer lays out these icons. The handler is removed so a
                // destroyed icon cannot call back.
                componentList[i].gameObject.transform.parent = null;
                componentList[i].OnSelectedHandler -= OnSelectedHandler;
                UnityEngine.GameObject.Destroy(componentList[i].gameObject);
            }
            componentList.Clear();
        }
    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
