/*
 * Shows the detail dialog for an alliance super mine, always treated as
 * TileType.AllianceSuperMine. OnOpen stores the coordinate, config id and tile data, focuses the
 * map on the tile, draws through UpdateUI and subscribes to super-mine table events plus a
 * one-second tick. Events are matched by config id rather than location: an update redraws the
 * view and a removal closes the dialog. Demolish shows a single confirmation and then sends a
 * take-back request.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UI;
using System.Text;
using System.Collections;
using I2.Loc;
using Careers;
using DB;

public class AllianceBuildingGatherDetailDlg : Dialog
{
    public AllianceBuildingConstructInfo info;
	public AllianceBuildingConstructSlotContainer container;
	public UILabel title;
    public UILabel hint;
	public UIWidget m_FocusTarget;
    public UIButton demolishBtn;
    public UIButton demolishBtn1;

    Coordinate allianceBuildingCoor;
    /// <summary>
    /// Config id of the mine, used for the resource lookups and to match database events in the two
    /// super-mine handlers.
    /// </summary>
    long allianceBuildingConfigId;
    TileData tileData;
    
	public class Parameter : Dialog.DialogParameter
    {
        public Coordinate cor;
        public long buildingConfigId;
        public TileData   tileData;
    }

	public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter p = orgParam as Parameter;
        if (p != null)
        {
            allianceBuildingCoor = p.cor;
            allianceBuildingConfigId = p.buildingConfigId;
            tileData = p.tileData;
        }
        Vector3 position = PVPMapData.MapData.ConvertTileKXYToWorldPosition(allianceBuildingCoor);
        PVPSystem.Instance.Map.FocusTile(position, m_FocusTarget, 0);
        UIManager.inst.CloseKingdomTouchCircle();
        UpdateUI();
        AddEventHandler();
    }

    bool isDestroy = false;  
    protected void OnDestroy()
    {
        isDestroy = true;
    }  

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
        RemoveEventHandler();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }

    void Clear()
    {
        info.Clear();
        container.Clear();
    }

    void UpdateUI()
    {
        if (isDestroy) return;
        UpdateInfoData();
        // The march list is always queried with the super-mine tile type, whatever the tile
        // actually holds.
        List<long> showData = AllianceBuildUtils.GetAllianceBuildingMarchData(TileType.AllianceSuperMine,allianceBuildingCoor);
        container.SetData(tileData, false);
        // Both container calls pass false, unlike the defend dialog, which passes true for its
        // march list.
        container.SetData(showData, false);
        title.text = GetTitle();
        hint.text  = Utils.XLAT("alliance_resource_building_gather_speed_tip");
        UpdateDemolishBtnState();
    }

    void UpdateInfoData()
    {
        long configId = 0;
        TileType type = TileType.AllianceSuperMine;
        // Fresh tile lookup from map data. Because type is fixed, only the super-mine branch of
        // the switch can run.
        TileData tileData = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
        switch (type)
        {
            case TileType.AllianceWarehouse:
                configId = tileData.WareHouseData.ConfigId;
                break;
            case TileType.AllianceSuperMine:
                configId = tileData.SuperMineData.ConfigId;
                break;
            default:
                break;
        }
        // Amount already gathered. A value of zero or more adds it as a fourth line; a negative
        // value leaves it out.
        long gather = AllianceBuildUtils.GetSuperMineGatheredResources(allianceBuildingConfigId);
        string content1 = AllianceBuildUtils.GetAllianceBuildingStateString(allianceBuildingCoor, type);
        // Remaining resources are formatted with thousands grouping before display.
        string content2 = Utils.FormatThousands(AllianceBuildUtils.GetSuperMineRemainingResources(allianceBuildingConfigId).ToString());
        string content3 = AllianceBuildUtils.GetSuperMineGatheringSpeed(allianceBuildingConfigId, allianceBuildingCoor);
        AllianceBuildingConstructInfo.InfoData data = new AllianceBuildingConstructInfo.InfoData();
        data.content.Add(content1);
        data.content.Add(content2);
        data.content.Add(content3);
        // When the gathered amount is shown, showtime is set but updateTime is false, so the info
        // panel is told not to update a time.
        if (gather >= 0)
        {
            data.showtime = true;
            data.updateTime = false;
            string content4 = Utils.FormatThousands(gather.ToString());
            data.content.Add(content4);
        }
        else
        {
            data.showtime = false;
        }
        info.SeedData(data);
    }

    /// <summary>
    /// Per-second tick that rebuilds only the info panel and ignores its argument.
    /// </summary>
    void UpdateInfoEachSec(int time)
    {
        UpdateInfoData();
    }

    void AddEventHandler()
    {
        DBManager.inst.DB_AllianceSuperMine.onDataUpdate += OnSuperMineUpdated;
        DBManager.inst.DB_AllianceSuperMine.onDataRemove += OnSuperMineRemoved;
        Oscillator.Instance.secondEvent += UpdateInfoEachSec;
    }

    void RemoveEventHandler()
    {
        DBManager.inst.DB_AllianceSuperMine.onDataUpdate -= OnSuperMineUpdated;
        DBManager.inst.DB_AllianceSuperMine.onDataRemove -= OnSuperMineRemoved;
        // Only unsubscribes from the tick when the Oscillator still exists, since it may be gone
        // during teardown.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= UpdateInfoEachSec;
        }
    }

    /// <summary>
    /// Matches on ConfigId, so any super-mine record with the same config id closes this dialog.
    /// </summary>
    void OnSuperMineRemoved(AllianceSuperMineData obj)
    {
        if (allianceBuildingConfigId == obj.ConfigId)
        {
            OnCloseHandler();
        }
    }

    void OnSuperMineUpdated(AllianceSuperMineData obj)
    {
        if (allianceBuildingConfigId == obj.ConfigId)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Unlike the defend dialog, there is no alliance-war check or super-defend warning here: one
    /// confirmation box leads straight to ConfirmDemolish.
    /// </summary>
    public void OnDemolishBtnClicked()
    {
        string typeName = AllianceBuildUtils.GetAllianceBuildingName(TileType.AllianceSuperMine, allianceBuildingCoor);
        string target = ScriptLocalization.Get(typeName, true);
        string description = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_demolish_description", true), target);
        string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
        string confirm = ScriptLocalization.Get("id_uppercase_confirm", true);
        string cancel = ScriptLocalization.Get("id_uppercase_cancel", true);
        UIManager.inst.ShowConfirmationBox(title, description, confirm, cancel, ChooseConfirmationBox.ButtonState.No_Yes, null, ConfirmDemolish, null);
    }

    string GetTitle()
    {
        AllianceData alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        StringBuilder titleStr = new StringBuilder();
        if (alliance != null)
        {
            titleStr.Append("(" + alliance.allianceAcronym + ")");
        }      
        string name = AllianceBuildUtils.GetAllianceBuildingName(TileType.AllianceSuperMine, allianceBuildingCoor);        
        titleStr.Append(name);
        return titleStr.ToString();
    }

    /// <summary>
    /// Only R4 and R5 members get an enabled button. Only demolishBtn is updated here.
    /// </summary>
    void UpdateDemolishBtnState()
    {
        bool enable = Utils.IsR5Member() || Utils.IsR4Member();
        demolishBtn.isEnabled = enable;
    }

    /// <summary>
    /// Sends the coordinate with the generic take-back action and closes the dialog without waiting
    /// for a reply.
    /// </summary>
    void ConfirmDemolish()
    {
        Hashtable hashtable = new Hashtable();
        hashtable["k"] = allianceBuildingCoor.K;
        hashtable["x"] = allianceBuildingCoor.X;
        hashtable["y"] = allianceBuildingCoor.Y;
        MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(hashtable, null);
        OnCloseButtonPress();
    }    
}
