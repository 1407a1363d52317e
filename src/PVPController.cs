/*
 * Drives the kingdom map view and the player's actions on it. Setup subscribes to database change
 * events, builds the troop views and hands the map data to Map; Shutdown undoes all three. Show
 * and Hide switch the tile camera and the map data's block events, and IsReady turns true only
 * when a block has been entered after Show. Change handlers find the tile at the changed object's
 * location and ask it to redraw, and skip locations with no loaded tile. Action methods read
 * Map.SelectedTile, check march-slot limits and whether troops were already sent, then open a
 * dialog whose march type depends on the tile type; teleports enter a map teleport mode or send a
 * request that restarts the game on success.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DB;
using Troops;
using UI;
using March;
using Development;
using Deviant.MathUtils;
using System;
using TutorialStep;
using I2.Loc;
using ArabicSupport;
using Random = UnityEngine.Random;

public class PVPController : MonoBehaviour
{
    /// <summary>
    /// Created with the controller, so it exists before Setup fills it with views parented under
    /// this transform; troopViewManager exposes this same instance.
    /// </summary>
    private Troops.TroopViewPool m_TroopViewPool = new Troops.TroopViewPool();
    public PVPController() {
    }
    /// <summary>
    /// PlayerPrefs key. Only its presence is checked, so once the first-visit InfoKingdom popup has
    /// been shown it is not shown again on this device.
    /// </summary>
    public const string SHOW_KINGDOM_INFO = "KingdomInfo";
    /// <summary>
    /// Must be assigned before Setup, because Setup, Shutdown and every action on the selected tile
    /// dereference it.
    /// </summary>
    public PVPMap Map;
    /// <summary>
    /// Set by Setup and cleared by Shutdown. Show, Hide, the change handlers and the teleport
    /// checks read it, so they only work between those two calls.
    /// </summary>
    private DynamicMapData m_MapData;
    /// <summary>
    /// Becomes true in OnEnterKingdomBlock and false again in Hide and Shutdown. After every Show
    /// it stays false until the map data raises its enter-block event.
    /// </summary>
    private bool m_Ready;
    public TroopViewPool troopViewManager { get { return m_TroopViewPool; } }
    public bool IsReady
    {
        get { return m_Ready; }
    }
    /// <summary>
    /// Call once before Show. The listeners added here are removed by Shutdown, so each Setup needs
    /// a matching Shutdown, or the handlers would stay attached to the database singletons and run
    /// twice after a second Setup.
    /// </summary>
    public void Setup(DynamicMapData mapData)
    {
        RegisterListeners();
        m_TroopViewPool.CreateTroopViews(transform);
        Map.Setup(mapData);
        m_MapData = mapData;
    }

    /// <summary>
    /// Order mirrors Setup: handlers come off first so that no database event reaches the map while
    /// it is being shut down, then the data reference and the ready flag are cleared.
    /// </summary>
    public void Shutdown()
    {
        UnregisterListeners();
        Map.Shutdown();
        m_MapData = null;
        m_Ready = false;
    }
    /// <summary>
    /// Show PVP map
    /// </summary>
    /// <param name="focusOnMyCity">automatically focus on my city</param>
    public void Show(bool focusOnMyCity)
    {
        // Puts the HUD into its kingdom layout and limits the tile camera to the active kingdom
        // before the camera object is switched on below.
        UIManager.inst.publicHUD.SwitchToPart(GAME_LOCATION.KINGDOM);
        UIManager.inst.tileCamera.ActiveKingdomOnly = true;

        AudioManager.Instance.PlayBGM("bgm_kingdom2");

        UIManager.inst.tileCamera.gameObject.SetActive(true);

        // Paired with the removals in Hide. C# events keep duplicate subscriptions, so two Show
        // calls without a Hide between them would run each block handler twice.
        m_MapData.OnRequestKingdomBlock += OnRequestKingdomBlock;
        m_MapData.OnEnterKingdomBlock += OnEnterKingdomBlock;
        // Resetting CurrentKXY to a default Coordinate and setting ForceUpdate keeps the map from
        // reusing the block position it had before this Show.
        Map.CurrentKXY = new Coordinate();
        Map.ForceUpdate = true;

        if (focusOnMyCity)
        {
            // When the player's city lies in a pit world, the camera is not moved to it even if
            // focusOnMyCity is set, and the map keeps whatever location it already has.
            if (!MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K))
                Map.GotoLocation(PlayerData.inst.CityData.Location, false);
        }
    }

    public void Hide()
    {
        // Hide reverses Show but leaves the database listeners in place; those are removed only by
        // Shutdown.
        UIManager.inst.tileCamera.gameObject.SetActive(false);

        m_MapData.OnRequestKingdomBlock -= OnRequestKingdomBlock;
        m_MapData.OnEnterKingdomBlock -= OnEnterKingdomBlock;
        // Cleared so that callers reading IsReady wait for the next OnEnterKingdomBlock after the
        // map is shown again.
        m_Ready = false;

        // Closes the tile action circle, so no action menu stays open for a tile on the hidden
        // map.
        UIManager.inst.CloseKingdomTouchCircle();
    }

    private void RegisterListeners()
    {
        // Each database event gets one handler. Zone-border creation and update both go to
        // OnFortressBorderUpdated, and fortress removal has its own handler because it tears the
        // building down instead of redrawing it.
        DBManager.inst.DB_City.onDataChanged += OnCityDataChanged;
        DBManager.inst.DB_ZoneBorder.onCreated += OnFortressBorderUpdated;
        DBManager.inst.DB_ZoneBorder.onUpdated += OnFortressBorderUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved += OnFortressDataRemoved;
        DBManager.inst.DB_AllianceFortress.onDataUpdate += OnFortressUpdated;
        DBManager.inst.DB_AllianceHospital.onDataChanged += OnHospitalDataChanged;
        DBManager.inst.DB_AllianceBoss.onDataChanged += OnBossDataChanged;
        DBManager.inst.DB_AllianceTemple.onDataChanged += OnTempleDataChanged;
    }

    private void UnregisterListeners()
    {
        DBManager.inst.DB_City.onDataChanged -= OnCityDataChanged;
        DBManager.inst.DB_ZoneBorder.onCreated -= OnFortressBorderUpdated;
        DBManager.inst.DB_ZoneBorder.onUpdated -= OnFortressBorderUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved -= OnFortressDataRemoved;
        DBManager.inst.DB_AllianceFortress.onDataUpdate -= OnFortressUpdated;
        DBManager.inst.DB_AllianceHospital.onDataChanged -= OnHospitalDataChanged;
        DBManager.inst.DB_AllianceBoss.onDataChanged -= OnBossDataChanged;
        DBManager.inst.DB_AllianceTemple.onDataChanged -= OnTempleDataChanged;
    }

    /// <summary>
    /// A null temple record is ignored. Otherwise the tile at the temple's location redraws its UI,
    /// and a location outside the loaded tiles gives no tile and nothing happens.
    /// </summary>
    void OnTempleDataChanged(AllianceTempleData templeData)
    {
        if (templeData != null)
        {
            var tile = m_MapData.GetTileAt(templeData.Location);
            if (tile != null)
                tile.UpdateUI();
        }
    }

    /// <summary>
    /// The event carries only a city id, so the city is read back from DB_City. Its tile is found
    /// with GetPVPTile, and both the visual effects and the UI are refreshed, unlike the building
    /// handlers below, which refresh only the UI.
    /// </summary>
    void OnCityDataChanged(long cityid)
    {
        CityData cityData = DBManager.inst.DB_City.Get(cityid);
        PVPTile tile = m_MapData.GetPVPTile(cityData.cityLocation);
        if (tile != null)
        {
            tile.UpdateVFX();
            tile.UpdateUI();
        }
    }

    /// <summary>
    /// The border record is passed straight to the tile, which builds the zone-border mesh from it;
    /// creation and update events take the same path.
    /// </summary>
    void OnFortressBorderUpdated(ZoneBorderData borderData)
    {
        var tile = m_MapData.GetTileAt(borderData.Location);
        if (tile != null)
            tile.BuildZoneBorderMesh(borderData);
    }

    /// <summary>
    /// Fortress updates only redraw the tile UI; removal goes through OnFortressDataRemoved.
    /// </summary>
    void OnFortressUpdated(AllianceFortressData fortressData)
    {
        TileData tile = m_MapData.GetTileAt(fortressData.Location);
        if (tile != null)
            tile.UpdateUI();
    }

    /// <summary>
    /// Same pattern as the fortress update: find the tile at the hospital's location and redraw its
    /// UI when the tile is loaded.
    /// </summary>
    void OnHospitalDataChanged(AllianceHospitalData hospitalData)
    {
        TileData tile = m_MapData.GetTileAt(hospitalData.Location);
        if (tile != null)
            tile.UpdateUI();
    }

    /// <summary>
    /// The boss record itself is not read. Any boss change redraws the tile of the alliance portal
    /// returned by GetAlliancePortalData, and does nothing when there is no portal.
    /// </summary>
    void OnBossDataChanged(AllianceBossData bossData)
    {
        var portalData = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
        if (portalData != null)
        {
            var tile = m_MapData.GetTileAt(portalData.Location);
            if (tile != null)
                tile.UpdateUI();
        }
    }

    /// <summary>
    /// The removed record still carries its location, and that location is used to find the tile
    /// and call OnDestroyFortress on it.
    /// </summary>
    void OnFortressDataRemoved(AllianceFortressData fortressData)
    {
        var tile = m_MapData.GetTileAt(fortressData.Location);
        if (tile != null)
            tile.OnDestroyFortress();
    }

    /// <summary>
    /// Records the march id as attacking the tile that GetReferenceAt returns for the location;
    /// RemoveAttacker below undoes this with the same lookup. A location with no tile is ignored by
    /// both.
    /// </summary>
    public void AddAttacker(long marchId, Coordinate location)
    {
        TileData tile = m_MapData.GetReferenceAt(location);
        if (tile != null)
            tile.AddAttacker(marchId);
    }

    public void RemoveAttacker(long marchId, Coordinate location)
    {
        TileData tile = m_MapData.GetReferenceAt(location);
        if (tile != null)
            tile.RemoveAttacker(marchId);
    }

    /// <summary>
    /// Shows the HUD loading spinner while the map data requests a kingdom block;
    /// OnEnterKingdomBlock hides it again.
    /// </summary>
    void OnRequestKingdomBlock()
    {
        UIManager.inst.publicHUD.KingdomSpin.SetActive(true);
    }

    void OnEnterKingdomBlock()
    {
        // The march scene is loaded first, on every block entry, before the spinner is hidden and
        // the ready flag is raised.
        GameEngine.Instance.marchSystem.LoadScene();

        // The spinner is hidden half a second later, not at once, and only when it is showing at
        // this moment. Any exception thrown by the delayed call is caught and dropped, so it never
        // leaves the timer callback.
        if (UIManager.inst.publicHUD.KingdomSpin.activeSelf == true)
            Utils.ExecuteInSecs(0.5f, () =>
            {
                try
                {
                    UIManager.inst.publicHUD.KingdomSpin.SetActive(false);
                }
                catch
                {
                }
            });

        // IsReady becomes true here whether or not the spinner was showing.
        m_Ready = true;
        // The first-visit popup waits while a tutorial runs. Writing the key right after opening
        // it keeps it from opening on every later block entry.
        if (!TutorialManager.Instance.IsRunning && !PlayerPrefs.HasKey(SHOW_KINGDOM_INFO))
        {
            UIManager.inst.OpenPopup("InfoKingdom", new InfoKingdom.Parameter());
            PlayerPrefs.SetInt(SHOW_KINGDOM_INFO, 1);
        }
    }

    /// <summary>
    /// Shared by every attack action: it plays the attack sound and opens MarchAllocDlg with the
    /// target, the march type and the isAcMarch flag. The three trailing true arguments are the
    /// same in every MarchAllocDlg call in this class.
    /// </summary>
    public void Attack(Coordinate target, MarchAllocDlg.MarchType inMarchType, bool isAcMarch = false)
    {
        AudioManager.Instance.PlaySound("sfx_kingdom_click_player_attack", false);
        UIManager.inst.OpenDlg("MarchAllocDlg",
                               new MarchAllocDlg.Parameter()
                               {
                                   location = target,
                                   marchType = inMarchType,
                                   isAcMarch = isAcMarch,
                               },
                               true,
                               true,
                               true);
    }


    public void RobRallyAllianceWarOre()
    {
        // Only the isAcMarch flag is set here; all checks and the dialog come from RallyCurTile.
        RallyCurTile(true);
    }

    /// <summary>
    /// Attack the selected alliance building with an alliance war march
    /// </summary>
    public void RobAllianceWarOre()
    {
        // Returns early with the max-slot message when the used march slots have reached the
        // city's marchSlot. For example, with 3 of 3 slots used no dialog opens.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        // The already-sent check runs with isAcMarch true, so only alliance-war marches and
        // rallies count against the target.
        if (HasMarchOrRallyToTargetAlliance(true))
            return;
            // Only fortress and temple tiles open a dialog, and both are opened with isAcMarch
            // true; any other selected tile type does nothing.
            switch (this.Map.SelectedTile.TileType)
            {
                case TileType.AllianceFortress:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.fortressAttack, true);
                    break;
                case TileType.AllianceTemple:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.templeAttack, true);
                    break;
            }
    }

    /// <summary>
    /// Attack target at current selected tile
    /// </summary>
    public void AttackCurTile()
    {
        // Same slot guard as the other attack actions: when used slots are at or above marchSlot,
        // the message is shown and nothing opens.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        // This guard can block only when the selected tile is an alliance building; for cities,
        // camps, resources and wonders it returns false and the switch below decides.
        if (HasMarchOrRallyToTargetAlliance())
            return;
            // The tile type picks the march type for MarchAllocDlg. Tile types not listed, for
            // example plain terrain, open nothing.
            switch (this.Map.SelectedTile.TileType)
            {
                case TileType.City:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.cityAttack);
                    break;
                case TileType.Camp:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.encampAttack);
                    break;
                case TileType.Digsite:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.digAttack);
                    break;
                // All four resource tile types and the pit mine are attacked the same way, as a
                // gather attack on whoever occupies them.
                case TileType.Resource1:
                case TileType.Resource2:
                case TileType.Resource3:
                case TileType.Resource4:
                case TileType.PitMine:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.gatherAttack);
                    break;
                case TileType.AllianceFortress:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.fortressAttack);
                    break;
                case TileType.AllianceTemple:
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.templeAttack);
                    break;
                case TileType.Wonder:
                case TileType.WonderTower:
                    // When the player already has a march to the wonder, a toast is shown and the
                    // switch exits with no dialog; otherwise the attack dialog opens with
                    // wonderAttack.
                    if (GameEngine.Instance.marchSystem.HasMarchToWonder())
                    {
                        string msg = "toast_throne_invasion_existing_garrison_march";
                        msg = ScriptLocalization.Get(msg, true);
                        UIManager.inst.toast.Show(msg, null, 3f, false);
                        break;
                    }
                    Attack(this.Map.SelectedTile.Location, MarchAllocDlg.MarchType.wonderAttack);
                    break;
            }
    }

    /// <summary>
    /// Check if there is march to target alliance building
    /// </summary>
    /// <param name="isAcMarch"></param>
    /// <returns></returns>
    public bool HasMarchOrRallyToTargetAlliance(bool isAcMarch = false)
    {
        // Only these seven alliance building types are checked; for any other selected tile the
        // method returns false without reading marches or rallies. Each match shows a toast before
        // returning true, so callers simply return.
        if (this.Map.SelectedTile.TileType == TileType.AllianceFortress ||
            this.Map.SelectedTile.TileType == TileType.AllianceTemple ||
            this.Map.SelectedTile.TileType == TileType.AllianceHospital ||
            this.Map.SelectedTile.TileType == TileType.AlliancePortal ||
            this.Map.SelectedTile.TileType == TileType.AllianceSuperMine ||
            this.Map.SelectedTile.TileType == TileType.AllianceWarehouse ||
            this.Map.SelectedTile.TileType == TileType.AllianceValhalla)
        {
            // First pass: every march owned by the player, filtered by isAcMarch. Each one is
            // checked directly against the selected building and then through the rally it belongs
            // to.
            List<MarchData> marches = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, isAcMarch);
            for (int i = 0; i < marches.Count; ++i)
            {
                MarchData march = marches[i];
                long targetX = 0;
                long targetY = 0;
                // A returning march is matched by its startLocation and any other march by its
                // targetLocation. For example, a returning march whose startLocation is (100, 200)
                // is tested against buildings at X 100, Y 200.
                if (march.IsReturn)
                {
                    targetX = march.startLocation.X;
                    targetY = march.startLocation.Y;

                }
                else
                {
                    targetX = march.targetLocation.X;
                    targetY = march.targetLocation.Y;
                }

                // Only these building march types are checked against the building stores; other
                // march types go straight to the rally check below.
                if (march.type == MarchData.MarchType.fortress_attack || 
                    march.type == MarchData.MarchType.temple_attack ||
                    march.type == MarchData.MarchType.fortress_reinforce || 
                    march.type == MarchData.MarchType.temple_reinforce ||
                    march.type == MarchData.MarchType.alliance_city_build)
                {
                    // HasMarchToAllianceBuilding shows its own toast, so returning true here needs
                    // no further message.
                    if (HasMarchToAllianceBuilding(targetX, targetY, isAcMarch))
                        return true;
                }

                //is rally march
                RallyData rallyData = DBManager.inst.DB_Rally.Get(marches[i].rallyId);
                // A march that belongs to a rally is checked through the rally's location. Only
                // fortresses and temples are looked up here, and they are compared by owning
                // alliance, not by location, so a rally on one building of alliance A blocks
                // actions on any other building of alliance A.
                if (rallyData != null)
                {
                    //has attack allied fortress march
                    AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.Get(rallyData.location.X, rallyData.location.Y);
                    // Matches when a fortress stands at the rally location and belongs to the
                    // alliance that owns the selected tile.
                    if (fortressData != null && fortressData.allianceId == Map.SelectedTile.BuildingAllianceID)
                    {
                        // The toast has four wordings: the player's own alliance or another one,
                        // each for alliance-war marches or normal marches.
                        if (fortressData.allianceId == PlayerData.inst.allianceId)
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_march"), null, 2.5f, false);
                        }
                        else
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_already_sent"), null, 2.5f, false);
                        }
                        return true;
                    }
                    AllianceTempleData allianceTempleData = DBManager.inst.DB_AllianceTemple.Get(rallyData.location.X, rallyData.location.Y);
                    // Same test for a temple at the rally location, with the same four toast
                    // wordings as the fortress case.
                    if (allianceTempleData != null && allianceTempleData.allianceId == Map.SelectedTile.BuildingAllianceID)
                    {
                        if (allianceTempleData.allianceId == PlayerData.inst.allianceId)
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_march"), null, 2.5f, false);
                        }
                        else
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_already_sent"), null, 2.5f, false);
                        }
                        return true;
                    }
                }
            }

            //Check rally march
            List<RallyData> rallies = DBManager.inst.DB_Rally.GetAllRallyes(isAcMarch);
            // Third pass: all rallies of the chosen kind, not only those the player joined. Each
            // rally's tile comes from the static PVPMapData.MapData; a rally whose tile is not
            // loaded is skipped.
            for (int i = 0; i < rallies.Count; i++)
            {
                TileData tile = PVPMapData.MapData.GetReferenceAt(rallies[i].location);
                if (tile != null)
                {
                    // A rally counts when its target tile belongs to the same alliance as the
                    // selected tile, whatever building type either of them is.
                    if (Map.SelectedTile.BuildingAllianceID == tile.BuildingAllianceID)
                    {
                        if (Map.SelectedTile.BuildingAllianceID == PlayerData.inst.allianceId)
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_march"), null, 2.5f, false);
                        }
                        else
                        {
                            if (isAcMarch)
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_already_sent"), null, 2.5f, false);
                            else
                                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_already_sent"), null, 2.5f, false);
                        }
                        return true;
                    }
                }
            }
        }
        // Reached when the selected tile is not one of the seven building types, or when no march
        // or rally matched.
        return false;
    }

    /// <summary>
    /// Toast used when the matched building belongs to the player's own alliance, worded for
    /// alliance-war or normal marches.
    /// </summary>
    void ShowSelfAllianceToast(bool isAcMarch)
    {
        if (isAcMarch)
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_already_sent"), null, 2.5f, false);
        else
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_march"), null, 2.5f, false);
    }

    /// <summary>
    /// Toast used when the matched building belongs to another alliance. The alliance-war version
    /// stays for 3 seconds and the normal one for 2.5.
    /// </summary>
    void ShowOtherAllianceToast(bool isAcMarch)
    {
        if (isAcMarch)
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_already_sent"), null, 3.0f, false);
        else
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_already_sent"), null, 2.5f, false);
    }

    /// <summary>
    /// Checks seven building stores in a fixed order at one X, Y; the kingdom is not part of the
    /// lookup. The first record found that belongs to the selected tile's alliance shows a toast
    /// and returns true, and the stores after it are not read. When no store matches it returns
    /// false.
    /// </summary>
    bool HasMarchToAllianceBuilding(long targetX, long targetY, bool isAcMarch)
    {
        AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.Get(targetX, targetY);
        if (fortressData != null && fortressData.allianceId == Map.SelectedTile.BuildingAllianceID)
        {
            if (fortressData.allianceId == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AllianceTempleData templeData = DBManager.inst.DB_AllianceTemple.Get(targetX, targetY);
        if (templeData != null && templeData.allianceId == Map.SelectedTile.BuildingAllianceID)
        {
            if (templeData.allianceId == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AllianceWareHouseData allianceWarehouse = DBManager.inst.DB_AllianceWarehouse.Get(targetX, targetY);
        if (allianceWarehouse != null && allianceWarehouse.AllianceId == Map.SelectedTile.BuildingAllianceID)
        {
            if (allianceWarehouse.AllianceId == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AllianceSuperMineData allianceSuperMine = DBManager.inst.DB_AllianceSuperMine.Get(targetX, targetY);
        if (allianceSuperMine != null && allianceSuperMine.AllianceId == Map.SelectedTile.BuildingAllianceID)
        {
            if (allianceSuperMine.AllianceId == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AllianceHospitalData allianceHospital = DBManager.inst.DB_AllianceHospital.Get(targetX, targetY);
        if (allianceHospital != null && allianceHospital.AllianceID == Map.SelectedTile.BuildingAllianceID)
        {
            if (allianceHospital.AllianceID == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AllianceValhallaData allianceValhalla = DBManager.inst.DB_AllianceValhalla.Get(targetX, targetY);
        if (allianceValhalla != null && allianceValhalla.AllianceID == Map.SelectedTile.BuildingAllianceID)
        {
            if (allianceValhalla.AllianceID == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        AlliancePortalData alliancePortal = DBManager.inst.DB_AlliancePortal.Get(targetX, targetY);
        if (alliancePortal != null && alliancePortal.AllianceId == Map.SelectedTile.BuildingAllianceID)
        {
            if (alliancePortal.AllianceId == PlayerData.inst.allianceId)
            {
                ShowSelfAllianceToast(isAcMarch);
            }
            else
            {
                ShowOtherAllianceToast(isAcMarch);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gather at target
    /// </summary>
    public void Gather(Coordinate target)
    {
        // Opens MarchAllocDlg with the gather march type. All the checks live in GatherCurTile, so
        // a direct call opens the dialog unconditionally.
        UIManager.inst.OpenDlg("MarchAllocDlg",
                               new MarchAllocDlg.Parameter()
                               {
                                   location = target,
                                   marchType = MarchAllocDlg.MarchType.gather
                               },
                               true,
                               true,
                               true);
    }

    /// <summary>
    /// The stronghold level is checked before the march slots, so a player below the required level
    /// sees the level toast even when all slots are in use.
    /// </summary>
    public void GatherCurTile()
    {
        // The level check applies only to tiles that have a super mine record; any other tile goes
        // straight to the slot check.
        AllianceSuperMineData data = DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(this.Map.SelectedTile.Location);
        if (data != null)
        {
            AllianceBuildingStaticInfo pInfo = ConfigManager.inst.DB_AllianceBuildings.Get(data.ConfigId);
            // The config key is "stronghold_level_unlock_" followed by the building's resource
            // type. With no such entry, levelInfo is null and gathering is not limited by level.
            GameConfigInfo levelInfo = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_" + pInfo.ResourceType);
            // For example, a configured value of 15 against a stronghold at level 12 blocks the
            // gather, and the toast shows the config's ValueString as parameter "1". At level 15
            // or above the check passes.
            if (levelInfo != null && levelInfo.ValueInt > PlayerData.inst.CityData.mStronghold.mLevel)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["1"] = levelInfo.ValueString;
                string toastStr = ScriptLocalization.GetWithPara("toast_resource_not_available_gather_description", param, true);
                UIManager.inst.toast.Show(toastStr, null, 3f, true);
                return;
            }
        }
        // Same slot rule as the attack actions: used slots at or above marchSlot show the max-slot
        // message instead of the gather dialog.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }

        Gather(this.Map.SelectedTile.Location);
    }

    /// <summary>
    /// Dig target at current selected tile
    /// </summary>
    public void DigCurTile()
    {
        // Passes the selected tile to Dig with no further checks.
        Dig(this.Map.SelectedTile.Location);
    }

    public void Dig(Coordinate location)
    {
        // Opens MarchAllocDlg with the dig march type at the given location.
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = location,
                marchType = MarchAllocDlg.MarchType.dig
            },
            true,
            true,
            true);
    }
    
    /// <summary>
    /// Start camp at target
    /// </summary>
    public void Encamp(Coordinate target)
    {
        // Opens MarchAllocDlg with the encamp march type; EncampCurTile below supplies the
        // selected tile's location.
        UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter() { location = target, marchType = MarchAllocDlg.MarchType.encamp }, true, true, true);
    }

    /// <summary>
    /// Start camp at current selected tile
    /// </summary>
    public void EncampCurTile()
    {
        Encamp(this.Map.SelectedTile.Location);
    }
    public void OnInviteTeleport()
    {
        // Opens the alliance dialog with selectedIndex 1.
        var para = new AllianceDlg.Parameter();
        para.selectedIndex = 1;
        UIManager.inst.OpenDlg("Alliance/AllianceDlg", para, true, true, true);
    }
    /// <summary>
    /// Attack target monster at target
    /// </summary>
    public void AttackMonster(Coordinate target)
    {
        // Monster and mini-wonder attacks each open MarchAllocDlg with their own march type and no
        // slot or already-sent checks.
        UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter() { location = target, marchType = MarchAllocDlg.MarchType.monsterAttack }, true, true, true);
    }
    public void AttackMiniWonder(Coordinate target)
    {
        UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter() { location = target, marchType = MarchAllocDlg.MarchType.miniWonderAttack }, true, true, true);
    }
    public void Teleport(Coordinate target)
    {
        // A player in the pit gets the pit variant of the advanced teleport mode; everyone else
        // gets the normal one. In both cases the map only enters teleport mode at the target here.
        if (PlayerData.inst.IsInPit)
        {
            Map.EnterTeleportMode(target, TeleportMode.ADVANCE_PIT_TELEPORT);
        }
        else
        {
            Map.EnterTeleportMode(target, TeleportMode.ADVANCE_TELEPORT);
        }
    }

    /// <summary>
    /// Teleport to current tile
    /// </summary>
    public void Teleport2CurTile()
    {
        Teleport(this.Map.SelectedTile.Location);
    }

    public void KingdomTeleport()
    {
        // The location is read once, when this method runs, and sent as kingdom_id, map_x and
        // map_y in the request the popup will use.
        Coordinate targetLocation = Map.SelectedTile.Location;

        Hashtable request = new Hashtable();
        request["kingdom_id"] = targetLocation.K;
        request["map_x"] = targetLocation.X;
        request["map_y"] = targetLocation.Y;

        UI.ForceTeleportPopup.Parameter popupParam = new UI.ForceTeleportPopup.Parameter();
        popupParam.request = request;
        // The popup calls back with a success flag; only success leads to a deep restart.
        popupParam.onConfirm = new System.Action<bool, object>(UseKingdomTeleportCallBack);
        UIManager.inst.OpenPopup("Teleport/ForceTeleportPopup", popupParam);
    }
    private void UseKingdomTeleportCallBack(bool ret, object orgData)
    {
        // On failure nothing happens here, and orgData is not read.
        if(ret)
        {
            GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
        }
    }


    /// <summary>
    /// Teleport back
    /// </summary>
    public void KingdomTeleportBack()
    {
        // Enters the kingdom-teleport-back mode at the selected tile.
        Map.EnterTeleportMode(Map.SelectedTile.Location, TeleportMode.KINGDOM_TELEPORT_BACK);
    }
    public void AllianceWarTeleport(Coordinate targetLocation)
    {
        // The camera first jumps to the target. The free-tile search and the teleport mode run
        // half a second later inside the delayed call.
        PVPSystem.Instance.Map.GotoLocation(targetLocation);
        Utils.ExecuteInSecs(0.5f, () =>
        {
            // Unity's overloaded equality makes this false once the component has been destroyed,
            // so the delayed work is skipped after the controller is gone.
            if (this != null)
            {
                // Asks the static map data for an empty tile near the target where a city can
                // stand. When none is found, the map stays at the target and no teleport mode
                // starts.
                TileData freeTile = PVPMapData.MapData.GetNearEmptyTileForCity(targetLocation, false);
                if (freeTile != null)
                {
                    Map.EnterTeleportMode(freeTile.Location, TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT);

                    Coordinate viewLocation = freeTile.Location;
                    // When the free tile is in a different kingdom from the player's city, the
                    // view is moved one row lower before the camera jumps. For example, a free
                    // tile at Y 80 in another kingdom puts the view at Y 81.
                    if (freeTile.Location.K != PlayerData.inst.playerCityData.cityLocation.K)
                        viewLocation.Y++;
                    PVPSystem.Instance.Map.GotoLocation(viewLocation);
                }
            }
        });
    }

    public void AllianceWarBackTeleport()
    {
        // The back request is asynchronous. Only a successful result triggers the lite restart; a
        // failed one leaves the game as it is.
        AllianceWarPayload.Instance.Back((ret, data) =>
        {
            if (ret)
            {
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        });
    }

    bool CanTeleport(Coordinate location, bool ignoreWonderArea = false)
    {
        // A missing tile or a zero X or Y is rejected first.
        TileData tile = m_MapData.GetReferenceAt(location);
        if (tile == null || location.X == 0 || location.Y == 0)
            return false;
        // && binds tighter than ||, so this reads as Terrain, or WonderTree when ignoreWonderArea
        // is false, or None. With ignoreWonderArea true a WonderTree tile is rejected.
        return tile.TileType == TileType.Terrain ||
            !ignoreWonderArea && tile.TileType == TileType.WonderTree ||
            tile.TileType == TileType.None;
    }

    bool CanTeleport2Location(Coordinate targetLocation)
    {
        // Without map data the footprint cannot be checked, so the answer is false.
        if (m_MapData == null)
            return false;

        // The four tiles of the footprint are built in world coordinates from the target. For
        // world (40, 60) they are (40, 60), (39, 61), (41, 61) and (40, 62).
        var worldUp = m_MapData.ConvertTileKXYToWorldCoordinate(targetLocation);
        var worldLeftDown = new WorldCoordinate(worldUp.X - 1, worldUp.Y + 1);
        var worldRightDown = new WorldCoordinate(worldUp.X + 1, worldUp.Y + 1);
        var worldDown = new WorldCoordinate(worldUp.X, worldUp.Y + 2);

        var teleUp = m_MapData.ConvertWorldCoordinateToKXY(worldUp);
        var teleLeftDown = m_MapData.ConvertWorldCoordinateToKXY(worldLeftDown);
        var teleRightDown = m_MapData.ConvertWorldCoordinateToKXY(worldRightDown);
        var teleDown = m_MapData.ConvertWorldCoordinateToKXY(worldDown);

        // Each footprint cell is converted back to kingdom coordinates and must pass CanTeleport
        // with its default ignoreWonderArea; one failing cell rejects the whole location.
        return CanTeleport(teleUp) && CanTeleport(teleLeftDown) && CanTeleport(teleRightDown) && CanTeleport(teleDown);
    }

    public void BeginnerTeleport()
    {
        Coordinate targetLocation = Map.SelectedTile.Location;

        // The popup asks only for confirmation. The location is read again in OnYesCallBack when
        // Yes is pressed, so the request uses the tile selected at that moment.
        MessageBoxWith2Buttons.Parameter mp = new MessageBoxWith2Buttons.Parameter();
        mp.title = ScriptLocalization.Get("id_uppercase_warning", true);
        mp.content = ScriptLocalization.Get("teleport_beginner_change_kingdom_description", true);
        mp.yes = ScriptLocalization.Get("id_uppercase_yes", true);
        mp.no = ScriptLocalization.Get("id_uppercase_no", true);
        mp.yesCallback = OnYesCallBack;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", mp);
    }

    private void OnYesCallBack()
    {
        Coordinate targetLocation = Map.SelectedTile.Location;

        // Same request fields as KingdomTeleport: kingdom_id, map_x and map_y.
        Hashtable request = new Hashtable();
        request["kingdom_id"] = targetLocation.K;
        request["map_x"] = targetLocation.X;
        request["map_y"] = targetLocation.Y;
        // Uses the beginner teleport item with the request. Success restarts the game in lite
        // mode, and failure goes to the error handling below.
        ItemBag.Instance.UseItem("item_beginnertele", request, (ret, orgData) =>
        {
            if (ret)
            {
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
            else
            {
                // Error codes arrive under "errno" in a Hashtable. A missing key or a value that
                // does not parse leaves errorCode at 0, which matches no case, so nothing is
                // shown.
                Hashtable errorData = orgData as Hashtable;
                if (errorData != null && errorData.ContainsKey("errno"))
                {
                    int errorCode = 0;
                    int.TryParse(errorData["errno"].ToString(), out errorCode);

                    // Only this one error code shows the confirmation blocker; every other code
                    // fails silently.
                    switch (errorCode)
                    {
                        case 1400081:
                            UIManager.inst.ShowSystemBlocker("CommonBlocker",
                                new CommonBlocker.Parameter
                                {
                                    type = CommonBlocker.CommonBlockerType.confirmation,
                                    displayType = CommonBlocker.ConfirmationBlockerType.JailShieldTime,
                                    title = Utils.XLAT("exception_title"),
                                    buttonEventText = Utils.XLAT("exception_button"),
                                    descriptionText = string.Format(Utils.XLAT("exception_1400080"), 5),
                                    buttonEvent = null
                                });
                            break;
                    }
                }
            }
        },
        1);
    }

    /// <summary>
    /// Start rally at target
    /// </summary>
    public void Rally(Coordinate target, bool isAcMarch = false)
    {
        // Opens MarchAllocDlg with the startRally type and isAcMarch. The checks are in
        // RallyCurTile; a direct call skips them.
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = target,
                marchType = MarchAllocDlg.MarchType.startRally,
                isAcMarch = isAcMarch
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Rally at current selected tile
    /// </summary>
    public void RallyCurTile(bool isAcMarch = false)
    {
        // Checks run in this order: already sent to this alliance, then a wonder garrison march,
        // then the rally requirements. The first check that fails shows its own message and ends
        // the method.
        if (HasMarchOrRallyToTargetAlliance(isAcMarch))
            return;
        // An existing wonder march blocks the rally only when the selected tile is the wonder or a
        // wonder tower; other targets may still be rallied.
        if (GameEngine.Instance.marchSystem.HasMarchToWonder())
        {
            if (WonderUtils.IsWonder(Map.SelectedTile.Location)
                || WonderUtils.IsWonderTower(Map.SelectedTile.Location))
            {
                string msg = "toast_throne_invasion_existing_garrison_march";
                msg = ScriptLocalization.Get(msg, true);
                UIManager.inst.toast.Show(msg, null, 3f, false);
                return;
            }
        }
        // The dialog opens only when all three hold: a war_rally building above level 0,
        // membership in an alliance, and free march slots of the given kind. Otherwise CanRally
        // turns the same target into a check type whose message is shown in a warning popup.
        if(CityManager.inst.GetHighestBuildingLevelFor("war_rally") > 0 && PlayerData.inst.allianceId != 0 && DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) < PlayerData.inst.playerCityData.marchSlot)
            Rally(this.Map.SelectedTile.Location, isAcMarch);
        else
        {
            MarchSystem.LocalMarchCheckType marchCheckType = GameEngine.Instance.marchSystem.CanRally(this.Map.SelectedTile.Location);
            UIManager.inst.OpenPopup("SingleButtonPopup", new SingleButtonPopup.Parameter()
            {
                title = Utils.XLAT("id_uppercase_warning"),
                description = GameEngine.Instance.marchSystem.GetCheckTypeMsg(marchCheckType)
            });
        }
    }

    /// <summary>
    /// Static, so it can be called without a controller instance. The target is the alliance
    /// portal's location, and without a portal nothing happens.
    /// </summary>
    public static void RallyAllianceBoss()
    {
        AlliancePortalData data = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
        if (data == null)
            return;
        // Requires a war_rally building above level 0 and alliance membership, but unlike
        // RallyCurTile it does not count march slots. The dialog receives an energy cost of 20.
        if(CityManager.inst.GetHighestBuildingLevelFor("war_rally") > 0 && PlayerData.inst.allianceId != 0)
            UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = data.Location,
                marchType = MarchAllocDlg.MarchType.startRabRally,
                energyCost = 20
            },
            true,
            true,
            true);
        else
        {
            // The warning path mirrors RallyCurTile: the message comes from the check type
            // CanRally gives for the portal location.
            MarchSystem.LocalMarchCheckType marchCheckType = GameEngine.Instance.marchSystem.CanRally(data.Location);
            UIManager.inst.OpenPopup("SingleButtonPopup", new SingleButtonPopup.Parameter()
            {
                title = Utils.XLAT("id_uppercase_warning"),
                description = GameEngine.Instance.marchSystem.GetCheckTypeMsg(marchCheckType)
            });
        }
    }

    public void RallyToAllianceBoss()
    {
            // Instance entry point for the static rally on the alliance boss.
            RallyAllianceBoss();
    }

    /// <summary>
    /// Reinforce target at target
    /// </summary>
    public void Reinforce(Coordinate target, bool isAcMarch = false)
    {
        // The slot count follows isAcMarch, so alliance-war and normal marches are counted
        // separately against the same marchSlot limit.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        // The selected tile's type picks the branch, but the dialog is opened at the target
        // argument, so the two should describe the same tile. Types not listed do nothing.
        switch (this.Map.SelectedTile.TileType)
        {
            case TileType.City:
                UIManager.inst.OpenDlg("MarchAllocDlg",
                    new MarchAllocDlg.Parameter()
                    {
                        location = target,
                        marchType = MarchAllocDlg.MarchType.reinforce
                    },
                    true,
                    true,
                    true);
                break;
            case TileType.AllianceFortress:// add troop page
                // The fortress's troop limit is loaded before the dialog opens; the dialog opens
                // from the callback once LoadMaxTroopCount calls it.
                AllianceFortressData afd = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(target);
                AllianceBuildUtils.LoadMaxTroopCount(afd, isAcMarch, () =>
                {
                    UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (afd.MaxTroopsCount == 0) ? -1 : (afd.MaxTroopsCount - AllianceBuildUtils.GetCurrentTroopCount(afd)),
                            marchType = MarchAllocDlg.MarchType.fortressReinforce,
                            isAcMarch = isAcMarch
                        },
                        true,
                        true,
                        true);
                });
                break;
            case TileType.AllianceWarehouse:
                // Every building branch below follows one pattern: look up the record, load its
                // troop limit, and open the dialog from the callback. desTroopCount is -1 when the
                // limit is 0, otherwise the remaining room. For example, 50000 max and 32000
                // current gives 18000.
                AllianceWareHouseData warehouesData = DBManager.inst.DB_AllianceWarehouse.GetWarehouseDataByCoordinate(target);
                if (warehouesData != null)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AllianceWarehouse, isAcMarch, 
                        () =>
                        {
                            UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (warehouesData.MaxTroopsCount == 0) ? -1 : (warehouesData.MaxTroopsCount - warehouesData.CurrentTroopsCount),
                            marchType = MarchAllocDlg.MarchType.allianceCityBuild
                        },
                        true,
                        true,
                        true);
                        });
                    
                }
                break;
            case TileType.AllianceSuperMine:
                AllianceSuperMineData superMineData = DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(target);
                if (superMineData != null)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AllianceSuperMine, isAcMarch,
                       () =>
                       {
                           UIManager.inst.OpenDlg("MarchAllocDlg",
                       new MarchAllocDlg.Parameter()
                       {
                           location = target,
                           desTroopCount = (superMineData.MaxTroopsCount == 0) ? -1 : (superMineData.MaxTroopsCount - superMineData.CurrentTroopsCount),
                           marchType = superMineData.CurrentState == AllianceSuperMineData.State.COMPLETE ? MarchAllocDlg.MarchType.allianceStrongholdReinforce : MarchAllocDlg.MarchType.allianceStrongholdBuild
                       },
                       true,
                       true,
                       true);
                       });
                    
                }
                break;
            case TileType.AlliancePortal:
                {
                    AlliancePortalData portalData = DBManager.inst.DB_AlliancePortal.GetDataByCoordinate(target);
                    if (portalData != null)
                    {
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AlliancePortal, isAcMarch,
                        () =>
                        {
                            UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (portalData.MaxTroopsCount == 0) ? -1 : (portalData.MaxTroopsCount - portalData.CurrentTroopsCount),
                            marchType = portalData.CurrentState == AlliancePortalData.State.COMPLETE ? MarchAllocDlg.MarchType.allianceStrongholdReinforce : MarchAllocDlg.MarchType.allianceStrongholdBuild
                        },
                        true,
                        true,
                        true);
                        });
                        
                    }
                }
                break;
            case TileType.AllianceHospital:
                AllianceHospitalData hospitalData = DBManager.inst.DB_AllianceHospital.GetDataByCoordinate(target);
                if (hospitalData != null)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AllianceHospital, isAcMarch,
                        () =>
                        {
                            UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (hospitalData.MaxTroopsCount == 0) ? -1 : (hospitalData.MaxTroopsCount - hospitalData.CurrentTroopsCount),
                            marchType = hospitalData.CurrentState == AllianceHospitalData.State.COMPLETE ? MarchAllocDlg.MarchType.allianceStrongholdReinforce : MarchAllocDlg.MarchType.allianceStrongholdBuild
                        },
                        true,
                        true,
                        true);
                        });
                    
                }
                break;
            case TileType.AllianceValhalla:
                AllianceValhallaData valhalla = DBManager.inst.DB_AllianceValhalla.GetDataByCoordinate(target);
                if (valhalla != null)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AllianceValhalla, isAcMarch,
                        () =>
                        {
                    UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (valhalla.MaxTroopsCount == 0) ? -1 : (int)(valhalla.MaxTroopsCount - valhalla.CurrentTroopsCount),
                            marchType = valhalla.CurrentState == AllianceValhallaData.State.COMPLETE ? MarchAllocDlg.MarchType.allianceStrongholdReinforce : MarchAllocDlg.MarchType.allianceStrongholdBuild
                        },
                        true,
                        true,
                        true);
                        });
                }
                break;
            case TileType.AllianceTemple:
                AllianceTempleData templeData = DBManager.inst.DB_AllianceTemple.GetDataByCoordinate(target);
                if (templeData != null)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(target, TileType.AllianceTemple, isAcMarch,
                        () =>
                        {
                            UIManager.inst.OpenDlg("MarchAllocDlg",
                        new MarchAllocDlg.Parameter()
                        {
                            location = target,
                            desTroopCount = (templeData.MaxTroopsCount == 0) ? -1 : (templeData.MaxTroopsCount - templeData.CurrentTroopsCount),
                            marchType = MarchAllocDlg.MarchType.templeReinforce,
                            isAcMarch = isAcMarch
                        },
                        true,
                        true,
                        true);
                        });
                }
                break;

            case TileType.Wonder:
                // An existing march to the wonder shows a toast and leaves the switch; only
                // without one is the capacity request sent.
                if (GameEngine.Instance.marchSystem.HasMarchToWonder())
                {
                    string msg = "toast_throne_invasion_existing_garrison_gather";
                    msg = ScriptLocalization.Get(msg, true);
                    UIManager.inst.toast.Show(msg, null, 3f, false);
                    break;
                }
                else
                {
                    TileData tileData = m_MapData.GetReferenceAt(target);
                    Hashtable postData = new Hashtable();
                    // The request carries the wonder's world id; the tower branch below also sends
                    // the tower id.
                    postData.Add("world_id", tileData.WonderData.WORLD_ID);
                    RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
                    {
                        // On success the "capacity" field is parsed into MaxTroopsCount, and a
                        // negative result is raised to 0. A text that does not parse leaves the
                        // old value in place.
                        if (ret)
                        {
                            Hashtable wonderDataHash = data as Hashtable;
                             string capacity = string.Empty;
                                if (wonderDataHash != null && wonderDataHash.ContainsKey("capacity"))
                                {
                                    capacity = wonderDataHash["capacity"].ToString();
                                }
                            if (tileData.WonderData != null && !string.IsNullOrEmpty(capacity))
                            {
                                long result;
                                if (long.TryParse(capacity, out result))
                                    tileData.WonderData.MaxTroopsCount = result;
                                if (tileData.WonderData.MaxTroopsCount < 0) tileData.WonderData.MaxTroopsCount = 0;
                            }
                        }

                        // The dialog opens whether or not the request succeeded, using whatever
                        // MaxTroopsCount is now stored. For example, a capacity of "120000" with
                        // 45000 troops present gives 75000, and a capacity of 0 gives -1.
                        UIManager.inst.OpenDlg("MarchAllocDlg",
                            new MarchAllocDlg.Parameter()
                            {
                                location = target,
                                desTroopCount = (tileData.WonderData.MaxTroopsCount == 0) ? -1 : (tileData.WonderData.MaxTroopsCount - tileData.WonderData.CurrentTroopsCount),
                                marchType = MarchAllocDlg.MarchType.wonderReinforce
                            },
                            true,
                            true,
                            true);
                    }, true);
                }
                break;
            case TileType.WonderTower:
                // Same flow as the wonder branch, but it reads and writes WonderTowerData, and the
                // request also names the tower.
                if (GameEngine.Instance.marchSystem.HasMarchToWonder())
                {
                    string msg = "toast_throne_invasion_existing_garrison_gather";
                    msg = ScriptLocalization.Get(msg, true);
                    UIManager.inst.toast.Show(msg, null, 3f, false);
                    break;
                }
                else
                {
                    TileData tileData = m_MapData.GetReferenceAt(target);
                    Hashtable postData = new Hashtable();
                    postData.Add("world_id", tileData.WonderTowerData.WORLD_ID);
                    postData.Add("tower_id", tileData.WonderTowerData.TOWER_ID);
                    RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
                    {
                        if (ret)
                        {
                            Hashtable wonderDataHash = data as Hashtable;
                                string capacity = string.Empty;
                                if (wonderDataHash != null && wonderDataHash.ContainsKey("capacity"))
                                {
                                    capacity = wonderDataHash["capacity"].ToString();
                                }

                                if (tileData.WonderTowerData != null && !string.IsNullOrEmpty(capacity))
                            {
                                long result;
                                if (long.TryParse(capacity, out result))
                                    tileData.WonderTowerData.MaxTroopsCount = result;
                                if (tileData.WonderTowerData.MaxTroopsCount < 0) tileData.WonderTowerData.MaxTroopsCount = 0;
                            }
                        }

                        UIManager.inst.OpenDlg("MarchAllocDlg",
                            new MarchAllocDlg.Parameter()
                            {
                                location = target,
                                desTroopCount = (tileData.WonderTowerData.MaxTroopsCount == 0) ? -1 : (tileData.WonderTowerData.MaxTroopsCount - tileData.WonderTowerData.CurrentTroopsCount),
                                marchType = MarchAllocDlg.MarchType.wonderReinforce
                            },
                            true,
                            true,
                            true);
                    }, true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reinforce at current selected tile
    /// </summary>
    public void ReinforceCurTile(bool isAcMarch = false)
    {
        // The slot check is repeated in Reinforce, so it runs twice on this path. Here it comes
        // before the already-sent check, so a player with no free slots sees the slot message
        // instead of an already-sent toast.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        if(HasMarchOrRallyToTargetAlliance(isAcMarch))
            return;
        // Reinforce is given the selected tile's own location, which keeps its switch on tile type
        // and its target in step.
        Reinforce(this.Map.SelectedTile.Location, isAcMarch);
    }

    /// <summary>
    /// Wonder add troop
    /// </summary>
    public void AddWonderTroop()
    {
        // The wonder, tower and building add-troop actions below each count non-alliance-war slots
        // and open MarchAllocDlg at the selected tile with their own march type. None of them runs
        // the already-sent check.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.wonderAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Wonder tower add troop
    /// </summary>
    public void AddWonderTowerTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.wonderTowerAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Alliance fortress add troop
    /// </summary>
    public void AddAcAllianceFortressTroop() {
        // Alliance-war variant: passes isAcMarch true, so alliance-war slots are counted and the
        // dialog gets the flag.
        AddAllianceFortressTroop(true);
    }

    /// <summary>
    /// Alliance fortress add troop
    /// </summary>
    public void AddAllianceFortressTroop(bool isAcMarch = false)
    {
        // Slots are counted for the given kind of march before the dialog opens with
        // allianceFortressAddTroop.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceFortressAddTroop,
                isAcMarch = isAcMarch
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Alliance temple add troop
    /// </summary>
    public void AddAcAllianceTempleTroop() {
        // Alliance-war variant of the temple add-troop action.
        AddAllianceTempleTroop(true);
    }

    /// <summary>
    /// Alliance temple add troop
    /// </summary>
    public void AddAllianceTempleTroop(bool isAcMarch = false)
    {
        // Same as the fortress version but with allianceTempleAddTroop.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceTempleAddTroop,
                isAcMarch = isAcMarch
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Alliance hospital add troop
    /// </summary>
    public void AddAllianceHospitalTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceHospitalAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Alliance portal add troop
    /// </summary>
    public void AddAlliancePortalTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.alliancePortalAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Add alliance warehouse troop
    /// </summary>
    public void AddAllianceWareHouseTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceWareHouseAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Add alliance SuperMine troop
    /// </summary>
    public void AddAllianceSuperMineTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceSuperMineAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Adds troops to the alliance Valhalla with the same non-alliance-war slot check as the other
    /// building add-troop actions.
    /// </summary>
    public void AddAllianceValhallaTroop()
    {
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.allianceValhallaAddTroop
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Occupy wonder
    /// </summary>
    public void OccupyWonder()
    {
        // The slot check comes before the wonder-march check, so with no free slots the slot
        // message wins over the garrison toast.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        if (GameEngine.Instance.marchSystem.HasMarchToWonder())
        {
            string msg = "toast_throne_invasion_existing_garrison_march";
            msg = ScriptLocalization.Get(msg, true);
            UIManager.inst.toast.Show(msg, null, 3f, false);
            return;
        }
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = this.Map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.wonderOccupy
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Recall march at selected tile
    /// </summary>
    public void RecallFromCurTile()
    {
        // Uses the march id stored on the selected tile itself, with no lookup in the building
        // stores.
        long marchId = this.Map.SelectedTile.MarchID;

        GameEngine.Instance.marchSystem.Recall(marchId);
    }

    public void RecallFromCurFortress()
    {
        // For building tiles, the id of the player's own troop comes from that building's record.
        // When no record is found for the tile type, nothing is recalled.
        switch (this.Map.SelectedTile.TileType)
        {
            case TileType.AllianceFortress:
                {
                    AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(this.Map.SelectedTile.Location);
                    if (fortressData != null)
                    {
                        // For fortresses the troop id is worked out by
                        // AllianceBuildUtils.GetMyTroopId; the other buildings store it on the
                        // record.
                        long marchId = AllianceBuildUtils.GetMyTroopId(fortressData);

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }

                }
                break;
            case TileType.AllianceWarehouse:
                {
                    AllianceWareHouseData warehouesData = DBManager.inst.DB_AllianceWarehouse.GetWarehouseDataByCoordinate(this.Map.SelectedTile.Location);
                    if (warehouesData != null)
                    {
                        long marchId = warehouesData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.AllianceSuperMine:
                {
                    AllianceSuperMineData superMineData = DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(this.Map.SelectedTile.Location);
                    if (superMineData != null)
                    {
                        // The super mine gives CurrentTroopId, not a MyTroopId field.
                        long marchId = superMineData.CurrentTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.AllianceHospital:
                {
                    AllianceHospitalData hospitalData = DBManager.inst.DB_AllianceHospital.GetDataByCoordinate(this.Map.SelectedTile.Location);
                    if (hospitalData != null)
                    {
                        long marchId = hospitalData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.AllianceValhalla:
                {
                    AllianceValhallaData valhalla = DBManager.inst.DB_AllianceValhalla.GetDataByCoordinate(this.Map.SelectedTile.Location);
                    if (valhalla != null)
                    {
                        long marchId = valhalla.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.AllianceTemple:
                {
                    // Temple and portal records are looked up by X and Y; the branches above use
                    // lookups by Coordinate.
                    AllianceTempleData allianceTempleData = DBManager.inst.DB_AllianceTemple.Get(this.Map.SelectedTile.Location.X, this.Map.SelectedTile.Location.Y);
                    if (allianceTempleData != null)
                    {
                        long marchId = allianceTempleData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.AlliancePortal:
                {
                    AlliancePortalData portalData = DBManager.inst.DB_AlliancePortal.Get(this.Map.SelectedTile.Location.X, this.Map.SelectedTile.Location.Y);
                    if (portalData != null)
                    {
                        long marchId = portalData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.Wonder:
                {
                    // Wonder and tower troop ids come from the data held on the selected tile, not
                    // from a database store.
                    var wonderData = this.Map.SelectedTile.WonderData;
                    if (wonderData != null)
                    {
                        long marchId = wonderData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            case TileType.WonderTower:
                {
                    var wonderTowerData = this.Map.SelectedTile.WonderTowerData;
                    if (wonderTowerData != null)
                    {
                        long marchId = wonderTowerData.MyTroopId;

                        GameEngine.Instance.marchSystem.Recall(marchId);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void Scout(Coordinate target)
    {
        // Closes the open dialog, then starts the scout march at the target.
        UIManager.inst.CloseDlg(null);
        GameEngine.Instance.marchSystem.StartScout(target);
    }

    public void OpenScoutDlg(Coordinate target)
    {
        // Opens the scout confirmation dialog with the target and this controller's map data.
        UIManager.inst.OpenDlg("scoutConfirmDlg",
            new ScoutConfirmDlg.Parameter()
            {
                targetLocation = target,
                mapData = m_MapData
            },
            true,
            true,
            true);
    }

    /// <summary>
    /// Scout target at selected tile
    /// </summary>
    public void ScoutCurTile()
    {
        // Opens the scout confirmation for the selected tile; the scout itself starts only through
        // Scout.
        OpenScoutDlg(this.Map.SelectedTile.Location);
    }

    /// <summary>
    /// Check my encamp
    /// </summary>
    public void ViewMyEncamp()
    {
        // Shows the details of the march stored on the selected tile.
        UIManager.inst.OpenPopup("MarchDetailPopUp", new MarchDetailPopUp.Parameter()
        {
            marchId = Map.SelectedTile.MarchID
        });
    }

    /// <summary>
    /// Recall march at encamp
    /// </summary>
    public void RecallMyEncamp()
    {
        // Recalls the march stored on the selected tile, the same way RecallFromCurTile does.
        GameEngine.Instance.marchSystem.Recall(Map.SelectedTile.MarchID);
    }

    public void OnShowTileInfo()
    {
        // The location comes from the touch circle's parameters, not from Map.SelectedTile, so it
        // is the tile the circle was opened on.
        TileData tileData = m_MapData.GetTileAt(KingdomTouchCircle.Instance.Para.tData.Location);
        MarchData mdata = DBManager.inst.DB_March.Get(tileData.MarchID);
        // The resource info dialog opens only for a march that exists, belongs to the player and
        // is gathering. Any other case, including a tile with no march, opens the general
        // InfoKingdom popup.
        if (mdata == null || mdata.ownerUid != PlayerData.inst.uid||(mdata != null && mdata.state!=MarchData.MarchState.gathering))
        {
            UIManager.inst.OpenPopup("InfoKingdom", new InfoKingdom.Parameter());
        }
        else
            UIManager.inst.OpenDlg("ResourceInfoDlg", new ResourceTileDlg.Parameter { location = KingdomTouchCircle.Instance.Para.tData.Location });
    }

    public void OnDigsiteInfo()
    {
        // Opens the help popup with the "help_treasure_map" entry.
        UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = "help_treasure_map" });
    }

    public void ShowCity()
    {
        // The switch to city mode is made inside the cloud's callback, so the mode changes only
        // when CoverCloud calls back, not at once.
        UIManager.inst.Cloud.CoverCloud(delegate
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
        });
    }
}
