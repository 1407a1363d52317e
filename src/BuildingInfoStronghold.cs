/*
 * Shows the stronghold info dialog. OnShow reads the building item from its parameter, looks up
 * the config row keyed by type and level, and calls Show. Show focuses the city camera on the
 * selected building, rebuilds a stacked list of urban and then rural building levels, draws the
 * march capacity benefit, writes the stronghold level and subscribes to city renames. Update runs
 * every frame and toggles between the cancel-upgrade and move buttons based on the selected
 * building's job. The buttons close the dialog, open rename, open the more-info popup, enter move
 * mode or ask to confirm cancelling the upgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingInfoStronghold : UI.Dialog
{
	public class Parameter : UI.Dialog.DialogParameter
	{
		public CityManager.BuildingItem buildingItem;
	}

	[System.Serializable]
	public class DetailsCityPanel
	{
		public UILabel mCityName;

		public UILabel mKingdom;

		public UILabel mLocation;
	}

	public UIWidget mBuildingIcon;

	public float zoomFocusDis;

	public GameObject mBuildingItemHeaderPrefab;

	public GameObject mBuildingItemPrefab;

	public GameObject mCityPanel;

	public GameObject mCancelUpgrade;

	public GameObject mBuildingMove;

	public UIGrid mButtomGroup;

	public UILabel mStrongholdLevel;

	public UILabel benefitNameLabel;

	public UILabel benefitValueLabel;

	protected BuildingInfo buildingInfo;

	protected CityManager.BuildingItem buildingItem;

	public DetailsCityPanel mDetailsCityPanel = new DetailsCityPanel();

	private List<GameObject> items = new List<GameObject>();

	/// <summary>
	/// Runs every frame because an upgrade job can start or finish while the dialog is open.
	/// Setting repositionNow makes the grid lay out again around whichever button is now visible.
	/// </summary>
	public void Update()
	{
		if (BuildingController.mSelectedBuildingItem == null)
		{
			return;
		}
		long jobId = BuildingController.mSelectedBuildingItem.mBuildingJobID;
		// A job ID of 0 or less means no job. A positive ID still counts only while JobManager
		// reports the job as unfinished.
		if (jobId > 0 && (bool)JobManager.Instance.GetUnfinishedJob(jobId))
		{
			mCancelUpgrade.SetActive(true);
			mBuildingMove.SetActive(false);
		}
		else
		{
			mCancelUpgrade.SetActive(false);
			mBuildingMove.SetActive(true);
		}
		mButtomGroup.repositionNow = true;
	}

	public void Show()
	{
		CitadelSystem.inst.FocusConstructionBuilding(BuildingController.mSelectedBuildingController.gameObject, mBuildingIcon, zoomFocusDis);
		// Rows from an earlier Show are destroyed first, so a repeated OnShow does not stack
		// duplicate rows.
		foreach (GameObject item in items)
		{
			Object.Destroy(item);
		}
		items.Clear();
		ArrayList ruralBuildings = new ArrayList();
		ArrayList urbanBuildings = new ArrayList();
		CityManager.inst.GetBuildingLevelData(ruralBuildings, urbanBuildings);
		// The header prefab itself is relabelled as the urban heading and stays where it is. Only
		// the rural heading is a duplicated copy.
		mBuildingItemHeaderPrefab.GetComponent<LabelBinder>().SetLabels(Utils.XLAT("stronghold_buildinfo_uppercase_bonuses_urban_building"));
		// rowY is a running y cursor that starts at the template row and moves down one row height
		// per placed row. For example, a template at y 0 with height 40 and three urban rows gives
		// rows at 0, -40 and -80, and the rural header lands at -120.
		float rowY = this.mBuildingItemPrefab.transform.localPosition.y;
		float height = this.mBuildingItemPrefab.GetComponent<UIWidget>().height;
		foreach (StrongholdInfoDlg.BuildingLevelInfo urbanBuilding in urbanBuildings)
		{
			GameObject urbanRow = Utils.DuplicateGOB(mBuildingItemPrefab);
			Utils.SetLPY(urbanRow, rowY);
			rowY -= height;
			urbanRow.SetActive(true);
			StrongholdBuildingInfoItem urbanRowItem = urbanRow.GetComponent<StrongholdBuildingInfoItem>();
			urbanRowItem.SetDetails(Utils.XLAT(urbanBuilding.mName), urbanBuilding.mLevel);
			this.items.Add(urbanRow);
		}
		GameObject ruralHeader = Utils.DuplicateGOB(mBuildingItemHeaderPrefab);
		ruralHeader.GetComponent<LabelBinder>().SetLabels(Utils.XLAT("stronghold_buildinfo_uppercase_bonuses_rural_building"));
		Utils.SetLPY(ruralHeader, rowY);
		// The header's own widget height is subtracted, not the row height, so the rural rows
		// start directly below the header.
		rowY -= ruralHeader.GetComponent<UIWidget>().height;
		this.items.Add(ruralHeader);
		foreach (StrongholdInfoDlg.BuildingLevelInfo ruralBuilding in ruralBuildings)
		{
			GameObject ruralRow = Utils.DuplicateGOB(mBuildingItemPrefab);
			Utils.SetLPY(ruralRow, rowY);
			rowY -= height;
			ruralRow.SetActive(true);
			StrongholdBuildingInfoItem ruralRowItem = ruralRow.GetComponent<StrongholdBuildingInfoItem>();
			ruralRowItem.SetDetails(Utils.XLAT(ruralBuilding.mName), ruralBuilding.mLevel);
			this.items.Add(ruralRow);
		}
		long benefitValue = 0L;
		// UpdateData fills benefitValue from Benefit_ID_1. DrawBenefit then uses that value as the
		// key into the property table.
		DB.DatabaseTools.UpdateData(this.buildingInfo.Benefit_ID_1, ref benefitValue);
		DrawBenefit(this.buildingInfo.Benefit_Value_1, this.benefitNameLabel, this.benefitValueLabel, benefitValue, "prop_march_capacity_base_value", "calc_march_capacity");
		int strongholdLevel = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
		int maxLevel = ConfigManager.inst._DB_Building.GetMaxLevelByType("stronghold");
		// For example, a stronghold at level 12 with a maximum of 25 shows "LV. 12/25", with the
		// "/25" part tinted grey by the NGUI colour tag.
		mStrongholdLevel.text = $"LV. {strongholdLevel}[aaaaaa]/{maxLevel}";
		// This handler is removed by the buttons that close the dialog, and a repeated Show does not
		// add it twice.
		GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
		GameEngine.Instance.events.OnCityRenamed += OnCityRenamed;
	}

	public void OnBackBtnPressed()
	{
		GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
		UI.UIManager.inst.CloseDlg();
	}

	public void OnRenameCityBtnPressed()
	{
		UI.UIManager.inst.OpenDlg("CityInfoRename");
	}

	public void OnMoreInfoBtnPressed()
	{
		BuildingInfoMoreInfoBasePopup.Parameter parameter = new BuildingInfoMoreInfoBasePopup.Parameter();
		parameter.info = buildingInfo;
		UI.UIManager.inst.OpenPopup("BuildingInfo/BuildingInfoMoreInfoBasePopup", parameter);
	}

	public void OnMovingBuildingBtnPressed()
	{
		// The circle prefab has to be loaded before ShowMovableCircle spawns copies of it. The
		// dialog then closes so the city view can take the clicks.
		BuildingMoveManager.Instance.Init();
		BuildingMoveManager.Instance.ShowMovableCircle();
		GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
		UI.UIManager.inst.CloseDlg();
	}

	public void OnCancelUpgradeBtnPressed()
	{
		Dictionary<string, string> descParam = new Dictionary<string, string>();
		descParam["building_name"] = Utils.XLAT(buildingInfo.Building_LOC_ID);
		// The building's localized name fills the building_name parameter of the description. Yes
		// runs OnCancelConstructionYes, and No has no callback.
		MessageBoxWithIconAnd2Buttons messageBoxWithIconAnd2Buttons = PopupManager.Instance.Open<MessageBoxWithIconAnd2Buttons>("MessageBoxWithIconAnd2Buttons");
		messageBoxWithIconAnd2Buttons.Initialize(Utils.XLAT("construction_uppercase_cancel_upgrade"), I2.Loc.ScriptLocalization.GetWithPara("construction_cancel_upgrade_description", descParam, true), Utils.XLAT("construction_cancel_upgrade_warning"), Utils.XLAT("id_uppercase_yes"), Utils.XLAT("id_uppercase_no"), OnCancelConstructionYes, null);
	}

	private void OnCancelConstructionYes()
	{
		// The cancel uses the currently selected building's ID. The dialog closes only in the
		// completion callback, so it stays open until CancelBuild calls back.
		CityManager.inst.CancelBuild(BuildingController.mSelectedBuildingItem.mID, delegate
		{
			GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
			UI.UIManager.inst.CloseDlg();
		});
	}

	public void OnCityRenamed(string newName)
	{
		mDetailsCityPanel.mCityName.text = Utils.XLAT("City Name") + ": [aaaaaa]" + newName;
	}

	/// <summary>
	/// The name comes from the property row found by benefitInternalID. The value label shows the
	/// base value and then the absolute gap between the calculated final value and that base. For
	/// example, a base of 1000 and a final value of 1500 show 1000 followed by 500, with the second
	/// part formatted using the true flag.
	/// </summary>
	private void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string benefitID, string caclID, UITexture texture = null)
	{
		PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitInternalID];
		nameLabel.text = propertyDefinition.Name;
		if (texture != null)
		{
			BuilderFactory.Instance.HandyBuild(texture, propertyDefinition.ImagePath);
		}
		// The stored total for benefitID is passed through the calculation named by caclID to get
		// the final figure.
		float valueTotal = DB.DBManager.inst.DB_Local_Benefit.Get(benefitID).total;
		float finalValue = ConfigManager.inst.DB_BenefitCalc.GetFinalData(valueTotal, caclID);
		if (propertyDefinition.Format == PropertyDefinition.FormatType.Percent)
		{
			valueLabel.text = propertyDefinition.ConvertToDisplayString(benifitValue, false, true) + propertyDefinition.ConvertToDisplayString(System.Math.Abs(finalValue - benifitValue), true, true);
		}
		else
		{
			valueLabel.text = propertyDefinition.ConvertToDisplayString(benifitValue, false, true) + propertyDefinition.ConvertToDisplayString(System.Math.Abs(finalValue - benifitValue), true, true);
		}
	}

	public override void OnShow(UIParameter orgParam)
	{
		base.OnShow(orgParam);
		buildingItem = (orgParam as Parameter).buildingItem;
		// The config key joins type and level, for example "stronghold_10".
		string buildingID = buildingItem.mType + "_" + buildingItem.mLevel;
		buildingInfo = ConfigManager.inst.DB_Building.GetData(buildingID);
		Show();
	}
}
