/*
 * Shows the details of one alliance building tile on the PVP map during the alliance war:
 * remaining and protected ore, troop counts, who is defending or attacking, plunder progress, and
 * retake and rally buttons. OnOpen stores the coordinate and tile data from its Parameter, focuses
 * the map on the tile, builds every widget through UpdateUI, may open a confirmation popup, and
 * then subscribes to events. Update events for the same location rebuild the UI and removal events
 * close the dialog. A once-a-second tick refreshes only the info block and closes the dialog when
 * the fight state ends. OnClose clears the child widgets and unsubscribes, using the cached tile
 * type to choose which handlers to remove.
 */
using DB;
using System.Collections.Generic;
using System.Text;
using System;
using I2.Loc;
using UI;
public class AllianceWarBuildingDetailDlg : Dialog
{
    public AllianceBuildingConstructInfo info;
    public AllianceBuildingConstructSlotContainer container;
    public UILabel title;
    public UILabel hint;
    public UILabel troopHint;
    public UIWidget m_FocusTarget;
    public UIButton buttonRetake;
    public UIButton buttonRally;
    public UILabel labelAcSupperDefend;
    public UILabel labelAcOwnerLootOre;

    /// <summary>
    /// Localization parameters for the protected-status text: key "0" holds the protected ore
    /// amount. It is cleared and refilled on every UpdateInfoData call.
    /// </summary>
    private Dictionary<string, string> _keyParam = new Dictionary<string, string>();
    /// <summary>
    /// Localization parameters for the plunder-progress text: key "0" holds the owner's looted ore.
    /// It stays empty for tile types other than fortress and temple.
    /// </summary>
    private Dictionary<string, string> _lootOreKeyParam = new Dictionary<string, string>();
    /// <summary>
    /// Set once in OnOpen. Every map lookup and every event filter in this dialog compares against
    /// this coordinate.
    /// </summary>
    private Coordinate _allianceBuildingCoor;
    /// <summary>
    /// Cached from the tile data passed in. It picks the switch branches and the event
    /// subscriptions, so AddEventHandler and RemoveEventHandler only match if it does not change
    /// while the dialog is open.
    /// </summary>
    private TileType _tileType;
    /// <summary>
    /// The object handed over by the opener. Some methods read it, while others fetch a fresh
    /// TileData from the map at _allianceBuildingCoor.
    /// </summary>
    private TileData _tileData;
    /// <summary>
    /// Ore-robbing settings read from game config inside UpdateInfoData, only when the remaining
    /// ore is above the protected amount.
    /// </summary>
    private double _robbingRate;
    private double _miniRate;
    private long _robbingFrequency;
    private string _robbingFrequencyStr;

    /// <summary>
    /// Set in OnDestroy. UpdateUI checks it so that event callbacks arriving after destruction do
    /// not write to destroyed widgets.
    /// </summary>
    private bool isDestroy;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // If the parameter is not a Parameter, the coordinate and tile type keep their default
        // values and the dialog still carries on.
        Parameter p = orgParam as Parameter;
        if (p != null)
        {
            _allianceBuildingCoor = p.cor;
            _tileData = p.tileData;
            if (_tileData != null)
            {
                _tileType = _tileData.TileType;
            }
        }

        // Converts the tile coordinate to a world position so the map can centre that tile
        // relative to m_FocusTarget.
        UnityEngine.Vector3 PVPPos = PVPMapData.MapData.ConvertTileKXYToWorldPosition(_allianceBuildingCoor);
        PVPSystem.Instance.Map.FocusTile(PVPPos, m_FocusTarget);
        UIManager.inst.CloseKingdomTouchCircle();

        // UpdateUI runs before AddEventHandler, so the first build is not triggered by an event.
        // _tileType must already be set here because both steps branch on it.
        UpdateUI();
        CheckShowConfirm();
        AddEventHandler();
    }

    private void OnDestroy()
    {
        isDestroy = true;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Clear resets the info and slot widgets before the handlers are removed.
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

    /// <summary>
    /// Opens the ore-info confirmation popup only when the payload reports that the hint should be
    /// shown for this alliance and this building config id. It does nothing without tile data.
    /// </summary>
    private void CheckShowConfirm()
    {
        if (_tileData == null)
        {
            return;
        }
        long buildingId = AllianceBuildUtils.GetBuildingConfigId(_tileData);
        if (AllianceWarPayload.Instance.IsOreInfoHintShow(_tileData.AllianceID, buildingId))
        {
            AllianceWarBuildingConfirmPopup.Parameter param = new AllianceWarBuildingConfirmPopup.Parameter();
            param.tileData = _tileData;
            UIManager.inst.OpenPopup("AllianceWar/AllianceWarBuildingConfirmPopup", param);
        }
    }

    /// <summary>
    /// Rebuilds every part of the dialog in order: info block, slot list, buttons, title and hint,
    /// then the mega-defense label.
    /// </summary>
    void UpdateUI()
    {
        if(isDestroy)
        {
            return;
        }
        UpdateInfoData();
        UpdateItemsData();
        UpdateButtonState();
        title.text = GetTitle();
        hint.text = GetHint();

        // The label text is set on every call, and its visibility is decided below.
        labelAcSupperDefend.text = string.Format("({0})", Utils.XLAT("alliance_warfare_mega_defense_in_progress_name"));
        // The do/while(false) block acts as a breakable sequence of checks. The label is shown
        // only if tile data exists and AcSuperDefend is above 0. It is also hidden when the tile
        // belongs to another alliance and troops of the player's alliance, or of the tile's own
        // alliance, are present. Example: an enemy tile with AcSuperDefend 3 that holds the
        // owner's troops hides the label.
        bool isShow = true;
        do
        {
            if(null == _tileData)
            {
                isShow = false;
                break;
            }
            if(_tileData.AcSuperDefend <= 0)
            {
                isShow = false;
                break;
            }
            if(_tileData.AllianceID != PlayerData.inst.allianceId && 
                AllianceBuildUtils.IsSomeAllianceTroop(_tileData, PlayerData.inst.allianceId))
            {
                isShow = false;
                break;
            }
            if(_tileData.AllianceID != PlayerData.inst.allianceId &&
                AllianceBuildUtils.IsSomeAllianceTroop(_tileData, _tileData.AllianceID))
            {
                isShow = false;
                break;
            }
        } while (false);
        NGUITools.SetActive(labelAcSupperDefend.gameObject, isShow);
    }

    /// <summary>
    /// Both buttons start hidden. They appear only when the building belongs to the player's
    /// alliance and the first march in its march list belongs to a different alliance. A march id
    /// with no record leaves both buttons hidden.
    /// </summary>
    void UpdateButtonState()
    {
        buttonRetake.gameObject.SetActive(false);
        buttonRally.gameObject.SetActive(false);
        if (_tileData.BuildingAllianceID == PlayerData.inst.allianceId)
        {
            // Only the first march id in the list is inspected.
            List<long> marchList = AllianceBuildUtils.GetAllianceBuildingAcMarchData(_tileType, _allianceBuildingCoor);
            if (marchList.Count != 0)
            {
                MarchData marchData = DBManager.inst.DB_March.Get(marchList[0]);
                if (marchData == null)
                {
                    return;
                }
                if (marchData.ownerAllianceId != PlayerData.inst.allianceId)
                {
                    buttonRetake.gameObject.SetActive(true);
                    buttonRally.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// showAcDetail starts true. It turns false if the first march belongs to another alliance, or
    /// if the building's owner read from its type-specific record is not the player's alliance. If
    /// the first march id has no record, the method returns and the container is not updated.
    /// </summary>
    void UpdateItemsData()
    {
        //显示占领中按钮
        List<long> marchList = AllianceBuildUtils.GetAllianceBuildingAcMarchData(_tileType, _allianceBuildingCoor);
        bool showAcDetail = true;
        if (marchList.Count != 0)
        {
            MarchData marchData = DBManager.inst.DB_March.Get(marchList[0]);
            if (marchData == null)
            {
                return;
            }
            if (marchData.ownerAllianceId != PlayerData.inst.allianceId)
            {
                showAcDetail = false;
            }
        }
        // Reads the tile fresh from the map rather than using _tileData.
        TileData tileData = PVPMapData.MapData.GetReferenceAt(_allianceBuildingCoor);
        // For tile types without a branch below, the owner stays 0, so showAcDetail turns false
        // unless the player's alliance id is also 0.
        long buildingAllianceId = 0;
        if (tileData.TileType == TileType.AllianceFortress)
        {
            buildingAllianceId = tileData.FortressData.allianceId;
        }
        else if (tileData.TileType == TileType.AllianceWarehouse)
        {
            buildingAllianceId = tileData.WareHouseData.AllianceId;
        }
        else if (tileData.TileType == TileType.AllianceSuperMine)
        {
            buildingAllianceId = tileData.SuperMineData.AllianceId;
        }
        else if (tileData.TileType == TileType.AllianceHospital)
        {
            buildingAllianceId = tileData.HospitalData.AllianceID;
        }
        else if (tileData.TileType == TileType.AllianceValhalla)
        {
            buildingAllianceId = tileData.ValhallaData.AllianceID;
        }
        else if (tileData.TileType == TileType.AllianceTemple)
        {
            buildingAllianceId = tileData.TempleData.allianceId;
        }
        else if (tileData.TileType == TileType.AlliancePortal)
        {
            buildingAllianceId = tileData.PortalData.AllianceId;
        }
        if (buildingAllianceId != PlayerData.inst.allianceId)
        {
            showAcDetail = false;
        }
        // On a tile owned by another alliance where the player's alliance has no troops, the march
        // list is emptied so the container receives no marches.
        if (tileData.AllianceID != PlayerData.inst.allianceId && !AllianceBuildUtils.IsSomeAllianceTroop(tileData, PlayerData.inst.allianceId))
        {
            marchList.Clear();
        }
        // The container gets the tile data first and then the march ids with the detail flag.
        container.SetData(_tileData, true);
        container.SetData(marchList, showAcDetail);
    }

    /// <summary>
    /// Builds the three info lines (remaining ore, protected status, troop count), the troop hint
    /// and the plunder label. It is called from UpdateUI and from the one-second tick in Process.
    /// </summary>
    void UpdateInfoData()
    {
        //建筑ID
        long tileConfigId = 0;
        //获取建筑数据
        TileData tileData = PVPMapData.MapData.GetReferenceAt(_allianceBuildingCoor);
        string errorMsg = "The tile type data of {0} is NULL, the coordinate is {1}.";
        // Without a tile at the coordinate, every label keeps its previous text.
        if (tileData == null)
        {
            return;
        }
        // The switch uses the cached _tileType while the data comes from a fresh map lookup. A
        // missing sub-record is logged and leaves the config id at 0.
        switch (_tileType)
        {
            case TileType.AllianceFortress:
                if (tileData.FortressData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.FortressData.ConfigId;
                    // Only fortress and temple tiles call ShowSuperDefend on the container.
                    container.ShowSuperDefend();
                }
                break;
            case TileType.AllianceWarehouse:
                if (tileData.WareHouseData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.WareHouseData.ConfigId;
                }
                break;
            case TileType.AllianceSuperMine:
                if (tileData.SuperMineData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.SuperMineData.ConfigId;
                }
                break;
            case TileType.AlliancePortal:
                if (tileData.PortalData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.PortalData.ConfigId;
                }
                break;
            case TileType.AllianceHospital:
                if(tileData.HospitalData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.HospitalData.ConfigId;
                }
                break;
            case TileType.AllianceValhalla:
                if(tileData.ValhallaData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.ValhallaData.ConfigId;
                }
                break;
            case TileType.AllianceTemple:
                if(tileData.TempleData == null)
                {
                    D.error(errorMsg, _tileType.ToString(), _allianceBuildingCoor.ToString());
                }
                else
                {
                    tileConfigId = tileData.TempleData.ConfigId;
                    container.ShowSuperDefend();
                }
                break;
            default:
                break;
        }
        // Uses config id 0 when the type-specific record is missing or the type has no case above.
        long protectedOres = AllianceBuildUtils.GetAllianceBuildingProtectedOreAmount(tileConfigId);
        // Remaining ore is read from _tileData, not from the fresh map lookup.
        long leftOres = AllianceBuildUtils.GetAllianceBuildingLeftOreAmount(_tileData);
        _keyParam.Clear();
        _keyParam.Add("0", protectedOres.ToString());
        string content = string.Empty;
        string roustingContent = string.Empty;
        // Above the protected amount, the drain per period is the remaining ore times the robbing
        // rate, truncated by the long cast, or 0 when remaining/recommended is at or below the
        // minimum rate. Example: 10000 left, rate 0.01, 20000 recommended, minimum 0.3 gives a
        // ratio of 0.5 and "(-100/60S)" when the frequency is 60. A recommended amount of 0 with
        // positive ore makes the ratio positive infinity, so the drain is kept.
        if (leftOres>protectedOres)
        {
            _robbingRate = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_robbing_rate", 0d);
            _miniRate = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_rate_min", 0d);
            _robbingFrequency = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_ore_robbing_frequency", 0L);
            _robbingFrequencyStr = string.Format("{0}S", _robbingFrequency);
            long oreAmount = AllianceBuildUtils.GetAllianceBuildingLeftOreAmount(_tileData);
            long oreRecommandAmount = AllianceBuildUtils.GetAllianceBuildingRecommandOreAmount(_tileData);
            long robbingOres = (long)(oreAmount * _robbingRate);
            if ((oreAmount/(double)oreRecommandAmount) <= _miniRate)
            {
                robbingOres = 0;
            }
            roustingContent = string.Format("(-{0}/{1})", robbingOres, _robbingFrequencyStr);
            // The drain suffix is added only when IsSomeAllianceTroop reports true for id 0 and
            // false for the building's alliance. Otherwise just the amount is shown.
            if (AllianceBuildUtils.IsSomeAllianceTroop(_tileData, 0) && 
                !AllianceBuildUtils.IsSomeAllianceTroop(_tileData, _tileData.BuildingAllianceID))
            {
                content = string.Format("{0}{1}", leftOres.ToString(), roustingContent);
            }
            else
            {
                content = leftOres.ToString();
            }            
        }
        else
        {
            // When the remaining ore is at or below the protected amount, the protected amount is
            // shown with the limit label instead of the remaining amount.
            content = protectedOres.ToString() + Utils.XLAT("alliance_war_protected_limit_name");
        }
        content = Utils.XLAT("alliance_war_emaining_mines_name") + content;
        string protectContent = ScriptLocalization.GetWithPara("alliance_war_protected_status", _keyParam);
        // The troop count is left empty for types other than fortress and temple, but it is still
        // added as the third info line.
        string troopCountStr = string.Empty;
        if (_tileType == TileType.AllianceFortress)
        {
            troopCountStr = AllianceBuildUtils.GetCurrentAcTroopCount(_tileData.FortressData) +
                "/" + AllianceBuildUtils.GetMaxTroopCount(_tileData.FortressData);
        }
        else if (_tileType == TileType.AllianceTemple)
        {
            troopCountStr = AllianceBuildUtils.GetAllianceBuildingCurrentTroopCount(_allianceBuildingCoor, _tileType, true) +
                "/" + AllianceBuildUtils.GetAllianceBuildingMaxTroopCount(_allianceBuildingCoor, _tileType);
        }
        AllianceBuildingConstructInfo.InfoData infoData = new AllianceBuildingConstructInfo.InfoData();
        infoData.content.Add(content);
        infoData.content.Add(protectContent);
        infoData.content.Add(troopCountStr);
        infoData.showtime = false;
        if (info != null)
        {
            info.SeedData(infoData);
        }

        //显示防守/攻打的队伍文案
        if (tileData.AllianceID == PlayerData.inst.allianceId && AllianceBuildUtils.IsSomeAllianceTroop(tileData, PlayerData.inst.allianceId))
        {
            troopHint.text = Utils.XLAT("alliance_war_defending_troops_name");
        }
        else if (tileData.AllianceID != PlayerData.inst.allianceId && AllianceBuildUtils.IsSomeAllianceTroop(tileData, tileData.AllianceID))
        {
            troopHint.text = Utils.XLAT("alliance_war_defending_troops_name");
        }
        else
        {
            troopHint.text = Utils.XLAT("alliance_war_attacking_troops_name");
        }
        // Plunder progress is shown only on a foreign tile where the player's alliance has troops.
        // For types other than fortress and temple, the parameter dictionary stays empty.
        if(tileData.AllianceID != PlayerData.inst.allianceId &&  AllianceBuildUtils.IsSomeAllianceTroop(tileData, PlayerData.inst.allianceId))
        {
            _lootOreKeyParam.Clear();
            if (tileData.TileType == TileType.AllianceFortress && tileData.FortressData != null)
            {
                _lootOreKeyParam.Add("0", tileData.FortressData.AcOwnerLootOre.ToString());
            }
            else if (tileData.TileType == TileType.AllianceTemple && tileData.TempleData != null)
            {
                _lootOreKeyParam.Add("0", tileData.TempleData.AcOwnerLootOre.ToString());
            }
            labelAcOwnerLootOre.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_plunder_process", _lootOreKeyParam);
        }
        else
        {
            labelAcOwnerLootOre.text = string.Empty;
        }
    }

    /// <summary>
    /// Subscribes only to the data table that matches _tileType, plus march updates and the
    /// one-second tick for every type.
    /// </summary>
    void AddEventHandler()
    {
        switch (_tileType)
        {
            case TileType.AllianceFortress:
                DBManager.inst.DB_AllianceFortress.onDataUpdate += OnFortressUpdated;
                DBManager.inst.DB_AllianceFortress.onDataRemoved += OnFortressRemoved;
                break;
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
            case TileType.AllianceTemple:
                DBManager.inst.DB_AllianceTemple.onDataUpdate += OnTempleUpdated;
                DBManager.inst.DB_AllianceTemple.onDataRemoved += OnTempleRemoved;
                break;
            case TileType.AllianceValhalla:
                DBManager.inst.DB_AllianceValhalla.OnDataUpdate += OnValhallaDataUpdated;
                DBManager.inst.DB_AllianceValhalla.OnDataRemove += OnValhallaDataRemoved;
                break;
            default:
                break;
        }
        DBManager.inst.DB_March.onDataUpdate += OnMarchDataUpdated;
        DBManager.inst.DB_March.onDataUpdate += OnMarchDataRemoved;
        Oscillator.Instance.secondEvent += Process;
    }

    /// <summary>
    /// Mirrors AddEventHandler case for case. The tick is unsubscribed only while
    /// Oscillator.IsAvailable reports true.
    /// </summary>
    void RemoveEventHandler()
    {
        switch (_tileType)
        {
            case TileType.AllianceFortress:
                DBManager.inst.DB_AllianceFortress.onDataUpdate -= OnFortressUpdated;
                DBManager.inst.DB_AllianceFortress.onDataRemoved -= OnFortressRemoved;
                break;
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
                DBManager.inst.DB_AllianceValhalla.OnDataUpdate -= OnValhallaDataUpdated;
                DBManager.inst.DB_AllianceValhalla.OnDataRemove -= OnValhallaDataRemoved;
                break;
            case TileType.AllianceTemple:
                DBManager.inst.DB_AllianceTemple.onDataUpdate -= OnTempleUpdated;
                DBManager.inst.DB_AllianceTemple.onDataRemoved -= OnTempleRemoved;
                break;
            default:
                break;
        }
        DBManager.inst.DB_March.onDataUpdate -= OnMarchDataUpdated;
        DBManager.inst.DB_March.onDataUpdate -= OnMarchDataRemoved;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }

    /// <summary>
    /// Runs every second. Once the fight state has ended it closes the dialog and skips the
    /// refresh. Otherwise it refreshes only the info block, not the slots or buttons.
    /// </summary>
    void Process(int time)
    {
        if (AllianceWarPayload.Instance.IsFightStateEnd)
        {
            OnCloseButtonPress();
            return;
        }
        UpdateInfoData();
    }

    /// <summary>
    /// Removal handlers compare the record's Location with this dialog's coordinate, so removing
    /// another building of the same type is ignored. A match closes the dialog through
    /// OnCloseHandler.
    /// </summary>
    void OnWareHouseRemoved(AllianceWareHouseData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    /// <summary>
    /// Update handlers rebuild the whole UI only for the record at this dialog's coordinate.
    /// </summary>
    void OnWareHouseUpdated(AllianceWareHouseData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnSuperMineRemoved(AllianceSuperMineData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnSuperMineUpdated(AllianceSuperMineData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnPortalRemoved(AlliancePortalData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnPortalUpdated(AlliancePortalData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnHospitalRemoved(AllianceHospitalData obj)
    {
        if(_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnHospitalUpdated(AllianceHospitalData obj)
    {
        if(_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnValhallaDataRemoved(AllianceValhallaData obj)
    {
        if(_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnValhallaDataUpdated(AllianceValhallaData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnTempleRemoved(AllianceTempleData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnTempleUpdated(AllianceTempleData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    void OnFortressRemoved(AllianceFortressData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            OnCloseHandler();
        }
    }

    void OnFortressUpdated(AllianceFortressData obj)
    {
        if (_allianceBuildingCoor.Equals(obj.Location))
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// March handlers do not filter by march id, so any march change rebuilds the whole UI.
    /// </summary>
    void OnMarchDataUpdated(long marchId)
    {
        UpdateUI();
    }

    void OnMarchDataRemoved(long marchId)
    {
        UpdateUI();
    }

    /// <summary>
    /// Shows the plunder text for a tile owned by another alliance. Missing tile data falls through
    /// to the defender text.
    /// </summary>
    string GetHint()
    {
        string hint = string.Empty;
        if (_tileData != null && _tileData.AllianceID != PlayerData.inst.allianceId)
        {
            hint = Utils.XLAT("alliance_war_occupy_plunder_description");
        }
        else
        {
            hint = Utils.XLAT("alliance_war_occupy_defender_description");
        }
        return hint;
    }

    /// <summary>
    /// Prefixes the owning alliance's acronym in brackets when that alliance is found, then appends
    /// the building name. Example: acronym "ABC" and name "Fortress" give "(ABC)Fortress".
    /// </summary>
    string GetTitle()
    {
        TileData tileData = PVPMapData.MapData.GetReferenceAt(_allianceBuildingCoor);
        AllianceData allianceData = DBManager.inst.DB_Alliance.Get(tileData.AllianceID);
        StringBuilder info = new StringBuilder();
        if (allianceData != null)
        {
            info.Append("(" + allianceData.allianceAcronym + ")");
        }
        string building = AllianceBuildUtils.GetAllianceBuildingName(_tileType, _allianceBuildingCoor);
        info.Append(building);
        return info.ToString();
    }

    public class Parameter : DialogParameter
    {
        /// <summary>
        /// Expected to point at the same tile that tileData describes. The two are stored
        /// separately and used by different methods.
        /// </summary>
        public Coordinate cor;
        public TileData tileData;
    }

    /// <summary>
    /// Returns early if the controller already has a march or rally toward the target alliance. The
    /// march type is "reinforce" when the player's alliance owns the building and no other alliance
    /// holds the AC ownership, and "attack" otherwise. The max troop count is then loaded before
    /// MarchAllocDlg opens in the callback. Tile types other than fortress and temple do nothing.
    /// </summary>
    public void OnRetakeButtonClick()
    {
        MarchAllocDlg.MarchType type;
        if (PVPSystem.Instance.Controller != null && PVPSystem.Instance.Controller.HasMarchOrRallyToTargetAlliance(true))
        {
            return;
        }
        if (_tileType == TileType.AllianceFortress && _tileData.FortressData != null)
        {
            if (_tileData.FortressData.allianceId == PlayerData.inst.allianceId)
            {
                type = MarchAllocDlg.MarchType.fortressReinforce;
                if (_tileData.FortressData.AcOwnerAllianceID != 0 &&
                    _tileData.FortressData.AcOwnerAllianceID != PlayerData.inst.allianceId)
                {
                    type = MarchAllocDlg.MarchType.fortressAttack;
                }
            }
            else
            {
                type = MarchAllocDlg.MarchType.fortressAttack;
            }
            // The callback reads _tileData when the load finishes. desTroopCount is -1 when the
            // max is 0, otherwise max minus current. Example: 10 max and 4 present give 6.
            AllianceBuildUtils.LoadMaxTroopCount(_tileData.FortressData, true, () =>{
                UIManager.inst.OpenDlg("MarchAllocDlg", 
                    new MarchAllocDlg.Parameter()
                    {
                        location = _tileData.Location,
                        desTroopCount = (int)(_tileData.FortressData.MaxTroopsCount == 0 ? -1 : _tileData.FortressData.MaxTroopsCount - AllianceBuildUtils.GetCurrentAcTroopCount(_tileData.FortressData)),
                        marchType = type,
                        isAcMarch = true
                    }, true, true, true);
            });            
        }
        else if (_tileType == TileType.AllianceTemple && _tileData.TempleData != null)
        {
            if (_tileData.TempleData.allianceId == PlayerData.inst.allianceId)
            {
                type = MarchAllocDlg.MarchType.templeReinforce;
                if (_tileData.TempleData.AcOwnerAllianceID != 0 &&
                    _tileData.TempleData.AcOwnerAllianceID != PlayerData.inst.allianceId)
                {
                    type = MarchAllocDlg.MarchType.templeAttack;
                }
            }
            else
            {
                type = MarchAllocDlg.MarchType.templeAttack;
            }
            // The temple branch reads the current troop count from its CurrentAcTroopsCount field
            // instead of the helper the fortress branch uses.
            AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(_tileData.Location, TileType.AllianceTemple, true, () =>
            {
                UIManager.inst.OpenDlg("MarchAllocDlg",
                    new MarchAllocDlg.Parameter()
                    {
                        location = _tileData.Location,
                        desTroopCount = (int)(_tileData.TempleData.MaxTroopsCount == 0 ? -1 : _tileData.TempleData.MaxTroopsCount - _tileData.TempleData.CurrentAcTroopsCount),
                        marchType = type,
                        isAcMarch = true
                    }, true, true, true);
            });
        }
    }

    public void OnRallyButtonClick()
    {
        // Rallies on the controller's current tile, not on _allianceBuildingCoor.
        PVPSystem.Instance.Controller.RallyCurTile(true);
    }

    public void OnOreDetailButtonClick()
    {
        AllianceWarOreDetailPopup.Parameter param = new AllianceWarOreDetailPopup.Parameter();
        // The popup receives the same tile data object this dialog was opened with.
        param.tileData = _tileData;
        UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDetailPopup", param);
    }
}
