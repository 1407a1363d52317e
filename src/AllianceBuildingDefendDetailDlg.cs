/*
 * Shows the detail dialog for one placed alliance defensive building, identified by its map
 * coordinate and tile type. OnOpen stores the parameters and centres the map on the tile. It then
 * builds the view through UpdateUI and subscribes to the database table for that tile type, plus a
 * one-second tick. An update for the same coordinate rebuilds the whole view, a removal closes the
 * dialog, and the tick refreshes only the info panel. Demolition passes through one or two
 * confirmation boxes before a take-back request is sent, and OnClose clears the panels and
 * unsubscribes using the same tile type.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UI;
using System.Text;
using System;
using System.Collections;
using I2.Loc;
using Careers;
using DB;

public class AllianceBuildingDefendDetailDlg : Dialog
{
    /// <summary>
    /// Panel that receives the state, durability and troop lines plus an optional countdown built
    /// in UpdateInfoData.
    /// </summary>
    public AllianceBuildingConstructInfo info;
	/// <summary>
	/// Slot list filled first with the tile data and then with the ids of marches stationed at the
	/// building.
	/// </summary>
	public AllianceBuildingConstructSlotContainer container;
	public UILabel title;
    public UILabel hint;
	public UIWidget m_FocusTarget;
    public UIButton demolishBtn;
    /// <summary>
    /// Second demolish button, made visible only for temples; its enabled state follows the same
    /// rank rule as demolishBtn.
    /// </summary>
    public UIButton demolishBtn1;

    /// <summary>
    /// Identifies the building: used to focus the map, to filter database events by Location and as
    /// the k/x/y payload of the take-back request.
    /// </summary>
    Coordinate allianceBuildingCoor;
    /// <summary>
    /// Chooses the database table, config source and hint key. It must not change between
    /// AddEventHandler and RemoveEventHandler, because unsubscription switches on it.
    /// </summary>
    TileType tileType;
    /// <summary>
    /// Tile snapshot supplied by the opener and handed to the slot container. UpdateInfoData reads
    /// a fresh tile from the map instead.
    /// </summary>
    TileData tileData;
    
	/// <summary>
	/// Filled by the caller that opens this dialog.
	/// </summary>
	public class Parameter : Dialog.DialogParameter
    {
        public Coordinate cor;
        public TileType type;
        public TileData   tileData;
    }

	public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // If the parameter is not of this type, the fields keep whatever values they already had.
        Parameter p = orgParam as Parameter;
        if (p != null)
        {
            allianceBuildingCoor = p.cor;
            tileType = p.type;
            tileData = p.tileData;
        }
        // Converts the kingdom/x/y coordinate to a world position so the map camera can centre the
        // building under m_FocusTarget.
        Vector3 position = PVPMapData.MapData.ConvertTileKXYToWorldPosition(allianceBuildingCoor);
        PVPSystem.Instance.Map.FocusTile(position, m_FocusTarget, 0);
        UIManager.inst.CloseKingdomTouchCircle();
        // The view is drawn once before subscribing, so the first render does not depend on any
        // database event arriving.
        UpdateUI();
        AddEventHandler();
    }

    /// <summary>
    /// Set by Unity when the object is destroyed. UpdateUI checks it so that a database event
    /// arriving afterwards does not write to destroyed widgets.
    /// </summary>
    bool isDestroy = false;  
    protected void OnDestroy()
    {
        isDestroy = true;
    }  

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
        // Unsubscribes with the current tileType, matching the branch that AddEventHandler
        // subscribed.
        RemoveEventHandler();
    }

    /// <summary>
    /// Closes the top dialog through UIManager; the removal handlers call it when the shown
    /// building disappears.
    /// </summary>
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
        // Ids of the marches currently at this building, looked up by type and coordinate.
        List<long> showData = AllianceBuildUtils.GetAllianceBuildingMarchData(tileType,allianceBuildingCoor);      
        // The container is fed twice, tile first and then marches. The flag is true here for the
        // march list, while the gather dialog passes false.
        container.SetData(tileData, false);
        container.SetData(showData, true);
        title.text = GetTitle();
        hint.text  = GetHintByTileType(tileType);
        UpdateDemolishBtnState();
    }

    void UpdateInfoData()
    {
        long configId = 0;
        // Reads the tile from live map data rather than the stored field, so the per-second
        // refresh follows current durability. This local hides the field of the same name.
        TileData tileData = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
        // The config id drives the durability lookups. Tile types without a case leave it at 0.
        switch (tileType)
        {
            case TileType.AllianceWarehouse:
                configId = tileData.WareHouseData.ConfigId;
                break;
            case TileType.AllianceSuperMine:
                configId = tileData.SuperMineData.ConfigId;
                break;
            case TileType.AlliancePortal:
                configId = tileData.PortalData.ConfigId;
                break;
            case TileType.AllianceHospital:
                configId = tileData.HospitalData.ConfigId;
                break;
            case TileType.AllianceValhalla:
                configId = tileData.ValhallaData.ConfigId;
                break;
            // Temples also show the super-defend slot and swap to demolishBtn1. Since this method
            // runs every second, the swap is reapplied on each tick.
            case TileType.AllianceTemple:
                configId = tileData.TempleData.ConfigId;
                container.ShowSuperDefend();
                demolishBtn.gameObject.SetActive(false);
                demolishBtn1.gameObject.SetActive(true);
                break;
            default:
                break;
        }
        string content1 = AllianceBuildUtils.GetAllianceBuildingStateString(allianceBuildingCoor,tileType);
        // Durability line as current/full, for example 750 of 1000 gives "750/1000".
        string content2 = AllianceBuildUtils.CalcMyAllianceBuildingDurability(configId).ToString() + "/" + AllianceBuildUtils.GetFullDurability(configId).ToString();
        // Troop line as current/maximum at the building, for example "3/5".
        string content3 = AllianceBuildUtils.GetAllianceBuildingCurrentTroopCount(allianceBuildingCoor, tileType, false).ToString() + "/" + AllianceBuildUtils.GetAllianceBuildingMaxTroopCount(allianceBuildingCoor,tileType).ToString();

        AllianceBuildingConstructInfo.InfoData data = new AllianceBuildingConstructInfo.InfoData();
        data.content.Add(content1);
        data.content.Add(content2);
        data.content.Add(content3);
        // Remaining time of the building's current job. A positive value turns on the countdown;
        // zero or negative hides it.
        long time = AllianceBuildUtils.GetBuildingJobRemainedTime(allianceBuildingCoor, tileType);
        if(time > 0)
        {            
            data.showtime = true;
            data.remaintime = time;
        }
        else
        {
            data.showtime = false;
        }                     
        info.SeedData(data);
    }


    /// <summary>
    /// Each tile type binds its own table. Event names differ between tables (Valhalla uses
    /// OnDataUpdate/OnDataRemove, temples use onDataRemoved), so edits here must be mirrored in
    /// RemoveEventHandler.
    /// </summary>
    void AddEventHandler()
    {
        switch (tileType)
        {
            case TileType.AllianceWarehouse:
                DBManager.inst.DB_AllianceWarehouse.onDataUpdate += OnWareHouseUpdated;
                DBManager.inst.DB_AllianceWarehouse.onDataRemove += OnWareHouseRemoved;
                break;
            case TileType.AllianceSuperMine:
                DBManager.inst.DB_AllianceSuperMine.onDataUpdate += OnSuperMineUpdated;
                DBManager.inst.DB_AllianceSuperMine.onDataRemove += OnSuperMineRemoved;
                break;
            case TileType.AlliancePortal:
                DBManager.inst.DB_AlliancePortal.onDataUpdate += OnPortalUpdated;
                DBManager.inst.DB_AlliancePortal.onDataRemove += OnPortalRemoved;
                break;
            case TileType.AllianceHospital:
                DBManager.inst.DB_AllianceHospital.onDataUpdate += OnHospitalUpdated;
                DBManager.inst.DB_AllianceHospital.onDataRemove += OnHospitalRemoved;
                break;
            case TileType.AllianceValhalla:
                DBManager.inst.DB_AllianceValhalla.OnDataUpdate += OnValhallaUpdated;
                DBManager.inst.DB_AllianceValhalla.OnDataRemove += OnValhallaRemoved;
                break;
            case TileType.AllianceTemple:
                DBManager.inst.DB_AllianceTemple.onDataUpdate += OnTempleUpdated;
                DBManager.inst.DB_AllianceTemple.onDataRemoved += OnTempleRemoved;
                break;
            default:
                break;
        }
        // Subscribed without an availability check. Removal does check IsAvailable, since the
        // Oscillator may already be gone when the dialog closes.
        Oscillator.Instance.secondEvent += Process;
    }

    void RemoveEventHandler()
    {
        switch (tileType)
        {
            case TileType.AllianceWarehouse:
                DBManager.inst.DB_AllianceWarehouse.onDataUpdate -= OnWareHouseUpdated;
                DBManager.inst.DB_AllianceWarehouse.onDataRemove -= OnWareHouseRemoved;
                break;
            case TileType.AllianceSuperMine:
                DBManager.inst.DB_AllianceSuperMine.onDataUpdate -= OnSuperMineUpdated;
                DBManager.inst.DB_AllianceSuperMine.onDataRemove -= OnSuperMineRemoved;
                break;
            case TileType.AlliancePortal:
                DBManager.inst.DB_AlliancePortal.onDataUpdate -= OnPortalUpdated;
                DBManager.inst.DB_AlliancePortal.onDataRemove -= OnPortalRemoved;
                break;
            case TileType.AllianceHospital:
                DBManager.inst.DB_AllianceHospital.onDataUpdate -= OnHospitalUpdated;
                DBManager.inst.DB_AllianceHospital.onDataRemove -= OnHospitalRemoved;
                break;
            case TileType.AllianceValhalla:
                DBManager.inst.DB_AllianceValhalla.OnDataUpdate -= OnValhallaUpdated;
                DBManager.inst.DB_AllianceValhalla.OnDataRemove -= OnValhallaRemoved;
                break;
            case TileType.AllianceTemple:
                DBManager.inst.DB_AllianceTemple.onDataUpdate -= OnTempleUpdated;
                DBManager.inst.DB_AllianceTemple.onDataRemoved -= OnTempleRemoved;
                break;
            default:
                break;
        }
        if(Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }

    
    /// <summary>
    /// Per-second tick. It rebuilds only the info panel (state, durability, troops, countdown) and
    /// ignores the time argument.
    /// </summary>
    void Process(int time)
    {
        UpdateInfoData();
    }

    /// <summary>
    /// Table events fire for every building of that type, so each handler acts only when the
    /// record's Location equals this dialog's coordinate.
    /// </summary>
    void OnWareHouseRemoved(AllianceWareHouseData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }
    void OnWareHouseUpdated(AllianceWareHouseData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnSuperMineRemoved(AllianceSuperMineData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnSuperMineUpdated(AllianceSuperMineData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnPortalRemoved(AlliancePortalData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnPortalUpdated(AlliancePortalData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnHospitalRemoved(AllianceHospitalData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnHospitalUpdated(AllianceHospitalData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnValhallaRemoved(AllianceValhallaData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnValhallaUpdated(AllianceValhallaData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnTempleUpdated(AllianceTempleData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnTempleRemoved(AllianceTempleData obj)
    {
        if (allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    /// <summary>
    /// Super mine and portal share one hint key. Types without a case, such as hospital and
    /// Valhalla, pass an empty key to the localizer. The parameter hides the field of the same
    /// name.
    /// </summary>
    string GetHintByTileType(TileType tileType)
    {
        string hint = string.Empty;
        string key = string.Empty;
        switch (tileType)
        {
            case TileType.AllianceWarehouse:
                key = "alliance_storehouse_resources_tip";
                break;
            case TileType.AllianceSuperMine:
                key = "alliance_resource_building_gather_speed_tip";
                break;
            case TileType.AlliancePortal:
                key = "alliance_resource_building_gather_speed_tip";
                break;
            case TileType.AllianceTemple:
                key = "alliance_fort_troop_hospital_tip";
                break;
            default:
                key = string.Empty;
                break;
        }      
        hint = ScriptLocalization.Get(key, true);
        return hint;
    }
    /// <summary>
    /// While IsAllianceCurrentJoined is true, a first confirmation box is shown with Demolish as
    /// its callback, so the user confirms twice before the request is sent. Otherwise the flow goes
    /// straight to Demolish's single box.
    /// </summary>
    public void OnDemolishBtnClicked()
    {
        if (AllianceWarPayload.Instance.IsAllianceCurrentJoined())
        {
            string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
            string description = ScriptLocalization.Get("alliance_war_demolish_confirm_description", true);
            string yes = ScriptLocalization.Get("id_uppercase_confirm", true);
            string no = ScriptLocalization.Get("id_uppercase_cancel", true);
            UIManager.inst.ShowConfirmationBox(title, description, yes, no, ChooseConfirmationBox.ButtonState.No_Yes, null, Demolish, null);
        }
        else
        {
            Demolish();
        }
    }

    void Demolish()
    {
        string typeName = AllianceBuildUtils.GetAllianceBuildingName(tileType, allianceBuildingCoor);
        string target = ScriptLocalization.Get(typeName, true);
        // The localized demolish text takes the building's display name as its {0} argument.
        string description = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_demolish_description", true), target);
        string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
        // While a super-defend effect has time left, the plain text is replaced by a warning that
        // names a defending player.
        if(SuperDefendPayload.Instance.LeftTime > 0)
        {
            List<long> showData = AllianceBuildUtils.GetAllianceBuildingMarchData(tileType, allianceBuildingCoor);
            string marchOwner = string.Empty;
            // Takes the owner of the first march that is a super-defend march and is also found in
            // the march table. If none matches, the owner name stays empty.
            for (int i = 0; i < showData.Count; i++)
            {
                if (SuperDefendPayload.Instance.IsSuperDefendMarch(showData[i]))
                {
                    MarchData march = DBManager.inst.DB_March.Get(showData[i]);
                    if (march != null)
                    {
                        marchOwner = march.ownerUserName;
                        break;
                    }
                }

            }
            // The warning template takes its arguments by the keys "0" (march owner) and "1"
            // (building name).
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", marchOwner);
            para.Add("1", target);
            description = ScriptLocalization.GetWithPara("march_mega_defense_demolish_warning_description", para, true);
        }        
        string confirm = ScriptLocalization.Get("id_uppercase_confirm", true);
        string cancel = ScriptLocalization.Get("id_uppercase_cancel", true);
        UIManager.inst.ShowConfirmationBox(title, description, confirm, cancel, ChooseConfirmationBox.ButtonState.No_Yes, null, ConfirmDemolish, null);
    }
    /// <summary>
    /// Builds the title as the alliance acronym in parentheses followed directly by the building
    /// name, for example "(ABC)" + name with no space. With no alliance record, the title is the
    /// name alone.
    /// </summary>
    string GetTitle()
    {
        AllianceData alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        StringBuilder titleStr = new StringBuilder();
        if (alliance != null)
        {
            titleStr.Append("(" + alliance.allianceAcronym + ")");
        }
        string name = AllianceBuildUtils.GetAllianceBuildingName(tileType, allianceBuildingCoor);        
        titleStr.Append(name);
        return titleStr.ToString();
    }

    /// <summary>
    /// Only R4 and R5 members can demolish. Both demolishBtn and demolishBtn1 are toggled here.
    /// </summary>
    void UpdateDemolishBtnState()
    {
        bool enable = Utils.IsR5Member() || Utils.IsR4Member();
        demolishBtn.isEnabled = enable;
        demolishBtn1.isEnabled = enable;
    }

    /// <summary>
    /// Sends the building's k/x/y coordinate. Temples use their own action and every other type
    /// uses the generic one. No response callback is given, and the dialog closes right after
    /// sending.
    /// </summary>
    void ConfirmDemolish()
    {
        Hashtable hashtable = new Hashtable();
        hashtable["k"] = allianceBuildingCoor.K;
        hashtable["x"] = allianceBuildingCoor.X;
        hashtable["y"] = allianceBuildingCoor.Y;
        switch (tileType)
        {
            case TileType.AllianceTemple:
                MessageHub.inst.GetPortByAction("Map:takeBackAllianceTemple").SendRequest(hashtable, null);
                break;
            default:
                MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(hashtable, null);
                break;
        }
        OnCloseButtonPress();
    }    
}
