/*
 * Builds a popup table with one row for every stronghold level, from 1 up to the configured
 * maximum. Each row reads the config row "stronghold_N" and is a duplicate of the template row,
 * stacked downward from the template's position. OnShow rebuilds the table every time and destroys
 * the old rows first.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class BuildingInfoStrongholdMoreInfo : Popup
{
	public GameObject mBuildingStatsItemPrefab;

	private List<GameObject> items = new List<GameObject>();

	private void ToShow()
	{
		// rowY is a y position cursor. It starts at the template row and drops by one row height
		// for each level.
		float rowY = this.mBuildingStatsItemPrefab.transform.localPosition.y;
		float height = this.mBuildingStatsItemPrefab.GetComponent<UIWidget>().height;
		foreach (GameObject item in items)
		{
			Object.Destroy(item);
		}
		items.Clear();
		int maxLevel = ConfigManager.inst.DB_Building.GetMaxLevelByType("stronghold");
		for (int i = 1; i <= maxLevel; i++)
		{
			string buildingID = "stronghold_" + i;
			BuildingInfo data = ConfigManager.inst.DB_Building.GetData(buildingID);
			GameObject levelRow = Utils.DuplicateGOB(mBuildingStatsItemPrefab);
			levelRow.SetActive(true);
			Utils.SetLPY(levelRow, rowY);
			rowY -= height;
			// Both benefit values are truncated to int. Because of how SetDetails maps its
			// arguments, the first value ends up in the production label and the second in the
			// capacity label.
			int production = (int)data.Benefit_Value_1;
			int capacity = (int)data.Benefit_Value_2;
			levelRow.GetComponent<BuildInfoResourceStatItem>().SetDetails(production.ToString(), capacity, i);
			items.Add(levelRow);
		}
	}

	public void OnBackBtnPressed()
	{
		UIManager.inst.CloseTopPopup();
	}

	public override void OnShow(UIParameter orgParam)
	{
		base.OnShow(orgParam);
		ToShow();
	}
}
