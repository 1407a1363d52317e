/*
 * Base popup for a building's per-level table. OnShow takes the BuildingInfo from the parameter
 * and fills the title and description from the type's localization keys. PrepareData then builds
 * the header and row strings through a per-type generator, and UpdateUI builds one grid row per
 * entry. Subclasses can override either step.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class BuildingInfoMoreInfoBasePopup : Popup 
{
    /// <summary>
    /// Carries the building whose table is shown. OnShow needs exactly this type; with any other
    /// parameter tempdata is null and reading info throws.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public BuildingInfo info;
    }
    protected BuildingInfo buildingInfo;
    protected string[] headerData;
    protected List<string[]> elementsData;

    public UILabel titelLabel;
    public UILabel descriptionLabel;

    public GridElementComponent header;
    public UIGrid elementGrid;
    public int totalWidth;
    public UIScrollView scrollView;

    public GameObject elementStyle0;
    public GameObject elementStyle1;
    public override void OnShow (UIControler.UIParameter orgParam)
	{
        base.OnShow(orgParam);
		Parameter tempdata = orgParam as Parameter;
		buildingInfo = tempdata.info;
        titelLabel.text = Utils.XLAT(buildingInfo.Type + "_name");
        descriptionLabel.text = Utils.XLAT(buildingInfo.Type + "_description");
        // PrepareData must run before UpdateUI, because UpdateUI reads headerData and
        // elementsData.
        PrepareData();
        UpdateUI();
	}

	public override void OnHide (UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		// The rows are built again on the next show.
		UIUtils.CleanGrid(elementGrid);
	}

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
    protected virtual void PrepareData()
    {
        // Looks up the generator by building type, so the type must have an entry in
        // PrepareDataMap.
        BuildingInfoUtils.PrepareDataMap[buildingInfo.Type](out headerData, out elementsData, buildingInfo);
    }
    protected virtual void UpdateUI()
    {
        header.FeedData(new GridElementComponentData(headerData, totalWidth));
        // Floor for the row height. Rows whose inner grid is taller than 100 raise it.
        float maxCell = 100f;
        for (int i = 0; i < elementsData.Count;i++ )
        {
            // Even rows use elementStyle0 and odd rows use elementStyle1, giving alternating
            // backgrounds.
            GameObject style = i % 2 == 0 ? elementStyle0 : elementStyle1;
            GameObject newGo = NGUITools.AddChild(elementGrid.gameObject, style);
            newGo.GetComponentInChildren<GridElementComponent>().FeedData(new GridElementComponentData(elementsData[i], totalWidth));
            // Rows run from level 1, so a building at level 3 highlights index 2.
            if (i == buildingInfo.Building_Lvl-1)
            {
                newGo.GetComponentInChildren<UISprite>().color = Utils.GetColorFromHex(0x855818);
                
            }
            maxCell = Mathf.Max(newGo.GetComponentInChildren<UIGrid>().cellHeight, maxCell);
        }
        // Every sprite in the grid, including highlighted ones, is set to the tallest row height
        // so all rows line up.
        UISprite[] sprites = elementGrid.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].height = (int)maxCell;
        }
        // The grid spacing is set to the tallest row before Reposition. The scroll view is reset
        // afterwards so it measures the final layout.
        elementGrid.cellHeight = maxCell;
        elementGrid.Reposition();
        scrollView.ResetPosition();
    }
}
