/*
 * Shows the detail panel for one alliance fortress on the world map. OnOpen takes the fortress
 * data, coordinate and tile from its Parameter, focuses the map on that tile, and waits for the
 * maximum troop count to load before UpdateUI fills the info panel, slot container, title, hint
 * and demolish button. While open, the dialog refreshes on updates to this fortress, on changes to
 * marches occupying its slots, and on "super_defend" messages, and closes if the fortress is
 * removed. Demolishing passes through one or two confirmation boxes before the take-back request
 * is sent with the fortress location.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UI;
using DB;

public class AllianceFortressDetailDlg : Dialog {

    public AllianceFortressInfo info;
    public AllianceFortressSlotContainer container;
    public UILabel title;
    public UILabel hint;
    public UIWidget m_FocusTarget;
    public UIButton demolishBtn;

    private TileData _tileData;

    private Coordinate fortressCor;
    private DB.AllianceFortressData allianceFrotressData;
    /// <summary>
    /// March IDs taken from the fortress slots, rebuilt on every UpdateUI, so only changes to those
    /// marches trigger a refresh.
    /// </summary>
    private List<long> relativeMarchIDList = new List<long>();

    /// <summary>
    /// Set in OnDestroy so that a troop-count callback arriving after the dialog is gone does not
    /// touch destroyed widgets.
    /// </summary>
    private bool isDestroy;

    /// <summary>
    /// Fields are copied in OnOpen; if the parameter is missing or of another type, the dialog
    /// keeps whatever values it already held.
    /// </summary>
    public class Parameter : DialogParameter
    {
        public DB.AllianceFortressData allianceFrotressData;
        public Coordinate cor;
        public TileData tileData;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            allianceFrotressData = param.allianceFrotressData;
            fortressCor = param.cor;
            _tileData = param.tileData;
        }

        // The tile coordinate is converted to a world position because FocusTile works in world
        // space.
        Vector3 p = PVPMapData.MapData.ConvertTileKXYToWorldPosition(fortressCor);
        PVPSystem.Instance.Map.FocusTile(p, m_FocusTarget);

        UIManager.inst.CloseKingdomTouchCircle();
        
        // Member info is requested only when the fortress belongs to the player's own alliance,
        // and nothing waits on that reply; in both branches the UI is filled only from the
        // troop-count callback.
        if (PlayerData.inst.allianceId == allianceFrotressData.allianceId)
        {
            Hashtable postData = new Hashtable();
            postData["alliance_id"] = PlayerData.inst.allianceId;
            MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, null,true);
            AllianceBuildUtils.LoadMaxTroopCount(allianceFrotressData, false, () =>
            {
                UpdateUI();
            });
        }
        else
        {
            AllianceBuildUtils.LoadMaxTroopCount(allianceFrotressData, false, () =>
            {
                UpdateUI();
            });
        }
        AddEventHandler();
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    /// <summary>
    /// Clears the child panels and removes every handler added in OnOpen, so a closed dialog no
    /// longer refreshes.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Clear();
        RemoveEventHandler();
    }
    
    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }

    private void Clear()
    {
        info.Clear();
        container.Clear();
    }

    /// <summary>
    /// Order matters: the destroyed guard comes first, then the dialog closes if the fortress is no
    /// longer in the database at this coordinate, and only then is the slot march list rebuilt,
    /// before the panels are refreshed from it.
    /// </summary>
    private void UpdateUI()
    {
        if (isDestroy)
        {
            return;
        }
        if (DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(fortressCor) == null)
        {
            OnCloseHandler();
            return;
        }
        relativeMarchIDList = AllianceBuildUtils.GetSlotData(allianceFrotressData);
        info.SeedData(fortressCor, allianceFrotressData);
        container.SetData(allianceFrotressData, _tileData);
        title.text = GetTitle();
        hint.text = GetHintByState(allianceFrotressData.State);
        UpdateDemolishBtnState();
    }

    /// <summary>
    /// Any "super_defend" message causes a full refresh, without checking which tile it concerns.
    /// </summary>
    private void OnTileDataUpdate(object data)
    {
        UpdateUI();
    }

    /// <summary>
    /// Builds the acronym in brackets followed directly by the localized building name, for example
    /// "(ABC)" + "Fortress" gives "(ABC)Fortress". Either part is dropped when its lookup returns
    /// null, so the result can be an empty string.
    /// </summary>
    private string GetTitle()
    {
        AllianceData alliance = DBManager.inst.DB_Alliance.Get(allianceFrotressData.allianceId);
        StringBuilder value = new StringBuilder();

        if (alliance != null)
        {
            value.Append("(" + alliance.allianceAcronym + ")");
        }

        AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(allianceFrotressData.ConfigId);
        if (staticInfo != null)
        {
            value.Append(Utils.XLAT(staticInfo.BuildName));
        }
        return value.ToString();
    }
    
    /// <summary>
    /// The button is enabled only for fortresses of the player's own alliance, and only when
    /// AllianceBuildUtils grants the demolish right.
    /// </summary>
    private void UpdateDemolishBtnState()
    {
        bool valid = false;
        if (PlayerData.inst.allianceId == allianceFrotressData.allianceId)
        {
            valid = AllianceBuildUtils.HasRightToDemolish();
        }
        else
        {
            valid = false;
        }
        demolishBtn.isEnabled = valid;
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_AllianceFortress.onDataUpdate += OnFortressUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved += OnFortressRemoved;
        DBManager.inst.DB_March.onDataChanged += OnMarchDataUpdated;
        MessageHub.inst.GetPortByAction("super_defend").AddEvent(OnTileDataUpdate);
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_AllianceFortress.onDataUpdate -= OnFortressUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved -= OnFortressRemoved;
        DBManager.inst.DB_March.onDataChanged -= OnMarchDataUpdated;
        MessageHub.inst.GetPortByAction("super_defend").RemoveEvent(OnTileDataUpdate);
    }

    void OnFortressRemoved(DB.AllianceFortressData obj)
    {
        // Events for other fortresses are ignored by comparing fortress IDs.
        if (allianceFrotressData.fortressId == obj.fortressId)
        {
            OnCloseHandler();
        }
    }

    void OnFortressUpdated(DB.AllianceFortressData obj)
    {
        if (allianceFrotressData.fortressId == obj.fortressId)
        {
            UpdateUI();
        }
    }

    void OnMarchDataUpdated(long marchID)
    {
        // Only marches currently in this fortress's slots trigger a refresh.
        if (relativeMarchIDList.Contains(marchID))
        {
            UpdateUI();
        }
    }

    private string GetHintByState(string sts)
    {
        string hintStr = string.Empty;
        string key = string.Empty;
        // Players outside the owning alliance always get the demolish tip, whatever the fortress
        // state.
        if (allianceFrotressData.allianceId != PlayerData.inst.allianceId)
        {
            hintStr = I2.Loc.ScriptLocalization.Get("alliance_fort_troop_demolish_tip");
            return hintStr;
        }
        // Two states can share one tip, as building and repairing do; any state not listed passes
        // an empty key to the lookup.
        switch (allianceFrotressData.State)
        {
            case "building":
            case "repairing":
                key = "alliance_fort_troop_construction_speed_tip";
                break;
            case "unDefend":
                key = "alliance_fort_troop_garrison_tip";
                break;
            case "defending":
                key = "alliance_fort_troop_hospital_tip";
                break;
            case "unComplete":
            case "broken":
                key = "alliance_fort_troop_repair_tip";
                break;
            case "demolishing":
                key = "alliance_fort_troop_recapture_tip";
                break;
            default:
                key = string.Empty;
                break;
        }
        hintStr = I2.Loc.ScriptLocalization.Get(key);
        return hintStr;
    }
    
    /// <summary>
    /// When AllianceWarPayload reports IsAllianceCurrentJoined, an extra war confirmation comes
    /// first and Demolish runs only if it is confirmed; otherwise Demolish runs directly.
    /// </summary>
    public void OnDemolishBtnClicked()
    {
        if (AllianceWarPayload.Instance.IsAllianceCurrentJoined())
        {
            string title = I2.Loc.ScriptLocalization.Get("alliance_buildings_confirm_placement_button");
            string content = I2.Loc.ScriptLocalization.Get("alliance_war_demolish_confirm_description");
            string ok = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
            string cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
            UIManager.inst.ShowConfirmationBox(title, content, ok, cancel, ChooseConfirmationBox.ButtonState.Both, null, Demolish, null);
        }
        else
        {
            Demolish();
        }
    }

    private void Demolish()
    {
        // Without a building config entry, no confirmation is shown and nothing is sent.
        AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(allianceFrotressData.ConfigId);
        if (staticInfo == null)
        {
            return;
        }
        string buildingName = I2.Loc.ScriptLocalization.Get(staticInfo.BuildName);
        string des = string.Format(I2.Loc.ScriptLocalization.Get("alliance_buildings_confirm_demolish_description"), buildingName);
        // While a super-defend timer is running, the default text is replaced by a warning naming
        // the owner of the first slot march that is a super-defend march and has march data; if
        // none qualifies, the name stays empty. Parameters are keyed "0" for the user and "1" for
        // the building.
        if (SuperDefendPayload.Instance.LeftTime > 0)
        {
            List<long> marchList = AllianceBuildUtils.GetSlotData(allianceFrotressData);
            string userName = string.Empty;
            for (int index = 0; index < marchList.Count; index++)
            {
                if (SuperDefendPayload.Instance.IsSuperDefendMarch(marchList[index]))
                {
                    DB.MarchData marchData = DBManager.inst.DB_March.Get(marchList[index]);
                    if (marchData != null)
                    {
                        userName = marchData.ownerUserName;
                        break;
                    }
                }
            }
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", userName);
            para.Add("1", buildingName);
            des = I2.Loc.ScriptLocalization.GetWithPara("march_mega_defense_demolish_warning_description", para);
        }
        string title = I2.Loc.ScriptLocalization.Get("alliance_buildings_confirm_placement_button");
        string ok = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
        string cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
        UIManager.inst.ShowConfirmationBox(title, des, ok, cancel, ChooseConfirmationBox.ButtonState.Both, null, ConfirmDemolish, null);
    }

    /// <summary>
    /// Sends the fortress location as k, x and y and closes at once without waiting for the reply;
    /// the removal event would also close the dialog if it were still open.
    /// </summary>
    void ConfirmDemolish()
    {
        Hashtable postData = new Hashtable();
        postData["k"] = allianceFrotressData.Location.K;
        postData["x"] = allianceFrotressData.Location.X;
        postData["y"] = allianceFrotressData.Location.Y;
        MessageHub.inst.GetPortByAction("Map:takeBackAllianceFortress").SendRequest(postData, null, true);
        OnCloseButtonPress();
    }
}
