/*
 * Shows a building's details and its cancel or destroy actions in a dialog. OnOpen takes the
 * building item from the parameter and looks up its config row by type and level. OnShow focuses
 * the view on the selected building, subscribes to "job_complete" and fills the labels; OnHide
 * drops that subscription. The left button is rebuilt on each update from the building's running
 * job or its Destrotyed flag. Destroying goes through two confirmation popups before an instant or
 * a timed deconstruction, and completed jobs for this building refresh the display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UI;

using DB;

public class BuildingInfoBaseDlg : Dialog
{
    /// <summary>
    /// Icon texture path passed to the cancel-upgrade message box.
    /// </summary>
    private const string CANCEL_BUILD_POPUP_ICON = "Texture/PopupIcon/Cancel_Build_Icon";
    public UIWidget pivotWidget;

    public UILabel titleLabel;
    public UILabel levelLabel;
    public UILabel descriptionLabel;
    public UILabel subTitleLabel;

    public UIGrid bottomBtnGrid;
    public UIButton leftBtn;
    public UILabel leftBtnLabel;
    public UIButton rightBtn;
    public UILabel rightBtnLabel;

    /// <summary>
    /// Both fields are set in OnOpen and read by every later handler, so OnOpen must run before
    /// OnShow or any button callback.
    /// </summary>
    protected BuildingInfo buildingInfo;
    protected CityManager.BuildingItem buildingItem;

    public class Parameter : Dialog.DialogParameter
    {
        public CityManager.BuildingItem buildingItem;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // orgParam must be a Parameter; any other type makes the as-cast yield null and this line
        // throws.
        buildingItem = (orgParam as Parameter).buildingItem;

        // Config rows are keyed by type and level, so mType X at level 3 looks up "X_3".
        string buildingID = buildingItem.mType + "_" + buildingItem.mLevel;
        buildingInfo = ConfigManager.inst.DB_Building.GetData(buildingID);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Reads the static selected-building controller, so a building must already be selected
        // when the dialog is shown.
        CitadelSystem.inst.FocusConstructionBuilding(BuildingController.mSelectedBuildingController.gameObject, pivotWidget, 0);

        // Paired with RemoveEvent in OnHide; without that pairing a hidden dialog would keep
        // refreshing on job events.
        MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobCompleted);

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
    }

    public virtual void OnMoreInfoBtnClick()
    {
        BuildingInfoMoreInfoBasePopup.Parameter tmpParam = new BuildingInfoMoreInfoBasePopup.Parameter();
        tmpParam.info = buildingInfo;
        UIManager.inst.OpenPopup("BuildingInfo/BuildingInfoMoreInfoBasePopup", tmpParam);
    }

    protected virtual void UpdateUI()
    {
        UpdateBasic();
        UpdateBtnState();
    }

    /// <summary>
    /// Fills a name label from the property definition and a value label showing the given value
    /// plus its difference from a calculated value. The texture is optional and is only loaded when
    /// passed.
    /// </summary>
    protected virtual void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string baseBenefitID, string caclID, UITexture texture = null)
    {

        PropertyDefinition prop = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = prop.Name;

        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, prop.ImagePath, null, true, false, string.Empty);
        }

        float initialValue = (float)benifitValue;
        float caclutedValue = 0;

        // The calculated value is the local benefit total for baseBenefitID, run through the
        // formula chosen by caclID.
        float baseBenefitValue = DBManager.inst.DB_Local_Benefit.Get(baseBenefitID).total;

        caclutedValue = ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseBenefitValue, caclID);

        // The sign comes from caclutedValue minus initialValue, and the difference is printed as an absolute
        // value. Initial 10 and calculated 15 give "10+5"; calculated 5 gives "10-5".
        string sign = caclutedValue >= initialValue ? "+" : "-";
        if (prop.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = prop.ConvertToDisplayString(initialValue) + sign + prop.ConvertToDisplayString(System.Math.Abs(caclutedValue - initialValue));
        }
        else
        {
            valueLabel.text = prop.ConvertToDisplayString(initialValue) + sign + prop.ConvertToDisplayString(System.Math.Abs(caclutedValue - initialValue));
        }
    }

    protected virtual void UpdateBasic()
    {
        titleLabel.text = Utils.XLAT(buildingInfo.Building_LOC_ID);
        int maxLevel = ConfigManager.inst._DB_Building.GetMaxLevelByType(buildingInfo.Type);
        // The bracket tag is an NGUI colour code that greys the maximum; level 5 of a type whose
        // maximum is 20 gives "LV 5[aaaaaa]/20".
        levelLabel.text = String.Format("LV {0}[aaaaaa]/{1}", buildingInfo.Building_Lvl, maxLevel);
        descriptionLabel.text = Utils.XLAT(buildingInfo.Type + "_description");
        subTitleLabel.text = Utils.XLAT(buildingInfo.Type + "_name");
    }

    protected virtual void UpdateBtnState()
    {
        // UpdateUI runs again on each matching job completion, so old handlers are cleared first
        // or clicks would fire several actions.
        leftBtn.onClick.Clear();

        // Requires a positive job id that JobManager still knows. A deconstruction job wires
        // cancel-deconstruction, and a construction job wires cancel-upgrade.
        if (buildingItem.mBuildingJobID > 0 && JobManager.Instance.GetJob(buildingItem.mBuildingJobID) != null)
        {
            leftBtn.gameObject.SetActive(true);
            if (JobManager.Instance.GetJob(buildingItem.mBuildingJobID).GetJobEvent() == JobEvent.JOB_BUILDING_DECONSTRUCTION)
            {
                leftBtnLabel.text = Utils.XLAT("construction_uppercase_cancel_deconstruction");
                leftBtn.onClick.Add(new EventDelegate(OnCancelDeConstructionClick));
            }
            else if (JobManager.Instance.GetJob(buildingItem.mBuildingJobID).GetJobEvent() == JobEvent.JOB_BUILDING_CONSTRUCTION)
            {
                leftBtnLabel.text = Utils.XLAT("construction_uppercase_cancel_upgrade");
                leftBtn.onClick.Add(new EventDelegate(OnCancelConstructionClick));
            }
        }
        else if (buildingInfo.Destrotyed == 1)
        {
            leftBtn.gameObject.SetActive(true);
            leftBtnLabel.text = Utils.XLAT("id_uppercase_destroy");
            leftBtn.onClick.Add(new EventDelegate(OnDeconstructionClick));
        }
        else
        {
            leftBtn.gameObject.SetActive(false);
        }

        // The right button is always enabled and labelled "more info", but its click handler is
        // not set in this method.
        rightBtn.isEnabled = true;
        rightBtnLabel.text = Utils.XLAT("id_uppercase_more_info");
        // The left button may have been shown or hidden, so the grid is told to lay out its
        // buttons again.
        bottomBtnGrid.repositionNow = true;
    }

    private void OnDeconstructionClick()
    {
        // The first confirmation popup gets two callbacks, one for a normal destroy and one for an
        // instant destroy.
        DestroyConfirmPopup.Parameter param = new DestroyConfirmPopup.Parameter();
        param.info = buildingInfo;
        param.normalConfirm = OnFinalDestroyCheckNormal;
        param.instanceConfirm = OnFinalDestroyCheckInstance;
        UIManager.inst.OpenPopup("BuildingInfo/DestroyConfirmPopup", param);
    }

    private void OnCancelConstructionClick()
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("building_name", Utils.XLAT(buildingInfo.Building_LOC_ID));

        // Cancelling an upgrade asks for confirmation; only "yes" has a callback, which calls
        // CancelBuild.
        MessageBoxWithIconAnd2Buttons mb = PopupManager.Instance.Open<MessageBoxWithIconAnd2Buttons>("MessageBoxWithIconAnd2Buttons");
        mb.Initialize(Utils.XLAT("construction_uppercase_cancel_upgrade"),
                                            I2.Loc.ScriptLocalization.GetWithPara("construction_cancel_upgrade_description", para, true),
                                            Utils.XLAT("construction_cancel_upgrade_warning"), Utils.XLAT("id_uppercase_yes"), Utils.XLAT("id_uppercase_no"), OnCancelConstructionYes, null, CANCEL_BUILD_POPUP_ICON);
    }

    private void OnCancelConstructionYes()
    {
        CityManager.inst.CancelBuild(buildingItem.mID, CancelFinished);
    }

    private void OnCancelDeConstructionClick()
    {
        // Cancelling a deconstruction goes straight to CityManager with no confirmation.
        CityManager.inst.CancelDeconstruct(buildingItem.mID, CancelFinished);
    }

    private void CancelFinished()
    {
        // Runs after the cancel request finishes and closes this dialog.
        UIManager.inst.CloseDlg(null);
    }

    private void OnFinalDestroyCheckNormal()
    {
        // Both final-check handlers open the same popup and differ only in bInstant; the popup
        // reports the choice back through OnDestoryConfirmed.
        FinalDeconstructConfirmPopup.Parameter param = new FinalDeconstructConfirmPopup.Parameter();
        param.pinfo = buildingInfo;
        param.bInstant = false;
        param.instanceConfirm = OnDestoryConfirmed;
        UIManager.inst.OpenPopup("BuildingInfo/DestroyFinalConfirmPopup", param);
    }
    private void OnFinalDestroyCheckInstance()
    {
        FinalDeconstructConfirmPopup.Parameter param = new FinalDeconstructConfirmPopup.Parameter();
        param.pinfo = buildingInfo;
        param.bInstant = true;
        param.instanceConfirm = OnDestoryConfirmed;
        UIManager.inst.OpenPopup("BuildingInfo/DestroyFinalConfirmPopup", param);
    }

    void OnDestoryConfirmed(bool inst)
    {
        if (inst)
            OnInstDestroyBtnPressed();
        else
            OnDestroyBtnPressed();
    }

    void OnInstDestroyBtnPressed()
    {
        // A time of 0 requests instant deconstruction; on completion every popup and this dialog
        // are closed.
        CityManager.inst.DeconstructBuilding(buildingItem.mID, 0, () =>
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        });
    }
    void OnDestroyBtnPressed()
    {
        // A timed deconstruction takes half the build time, so a Build_Time of 600 needs 300
        // seconds of queue.
        var time = buildingInfo.Build_Time / 2d;
        // If the queue cannot take that time, the queue-purchase flow opens and the method returns
        // without deconstructing.
        if (BuildQueueManager.Instance.IsBuildQueueFull(time))
        {
            var shopitem = ConfigManager.inst.DB_Shop.GetShopData("shopitem_build_queue_middle");
            var itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(shopitem.Item_InternalId);

            BuildQueuePopup.Parameter data = new BuildQueuePopup.Parameter();
            data.showLimit = true;
            data.needTimeString = Utils.FormatTime((int)time);
            data.remainTimeString = Utils.FormatTime(BuildQueueManager.Instance.GetRemainQueueTime());
            // Counts the queue items needed to cover the shortfall, with at least one. Need 300,
            // remaining 100 and item value 50 give (300-100)/50 = 4; a remaining time above the
            // need still gives 1.
            data.buyCount = Mathf.Max(1, Mathf.CeilToInt(((int)time -BuildQueueManager.Instance.GetRemainQueueTime()) / itemStaticInfo.Value));
            BuildQueueManager.Instance.GetMoreQueueTime(data);
            return;
        }

        // The cast happens before the integer division, so a Build_Time of 601 sends 300.
        CityManager.inst.DeconstructBuilding(buildingItem.mID, (int)buildingInfo.Build_Time / 2, () =>
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        });
    }

    private void OnSpeedupConfirmYes()
    {
        CityManager.BuildingItem building = CityManager.inst.FindFluxBuilding();
        if (building != null)
        {
            SpeedUpPopUp.Parameter speedParam = new SpeedUpPopUp.Parameter();
            speedParam.jobId = building.mBuildingJobID;
            speedParam.speedupType = ItemBag.ItemType.speedup;
            speedParam.timerType = TimerType.TIMER_UPGRADE;
            UIManager.inst.OpenPopup("SpeedUpPopup", speedParam);
        }
    }

    private void OnCancelBuildConfirmed()
    {
        CityManager.inst.CancelBuild(buildingItem.mID, CancelFinished);
    }

    /// <summary>
    /// Refreshes only for construction or deconstruction events whose building_id matches this
    /// building. A missing or non-numeric event_type, or any other event type, is ignored.
    /// </summary>
    private void OnJobCompleted(object result)
    {
        Hashtable data = result as Hashtable;
        int job_type = 0;
        if (data != null
            && data.ContainsKey("event_type")
            && int.TryParse(data["event_type"].ToString(), out job_type)
            )
        {
            if (job_type == (int)JobEvent.JOB_BUILDING_CONSTRUCTION || job_type == (int)JobEvent.JOB_BUILDING_DECONSTRUCTION)
            {
                long building_id = Utils.TryParseLong(data, "building_id");
                if (building_id == buildingItem.mID)
                {
                    UpdateUI();
                }
            }
        }
    }
}
