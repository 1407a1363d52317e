/*
 * Shows one open seat in an alliance rally list, in a locked or unlocked view, and decides on a
 * join click whether the player may send troops to the rally. SetData stores the RallyInfoData
 * that the other members read, so it has to run before UnLock, Refresh or Join. Join runs a chain
 * of checks: rally capacity, an existing march to a wonder, marches or rallies already tied to the
 * target's alliance building, and hero spirit for GVE rallies. The first failing check shows a
 * message and stops. Only when all of them pass is the march allocation dialog opened for this
 * rally.
 */
using System;
using I2.Loc;
using DB;
using UI;
using UnityEngine;

public class AllianceRallyEmptySlotItem : UnityEngine.MonoBehaviour
{
    public GameObject lockContent;

    public GameObject unlockContent;

    /// <summary>
    /// Shown or hidden by CheckCanJoin; only visible once the seat is unlocked.
    /// </summary>
    public UIButton joinBt;
    public System.Action onClickDelegate;

    private int req_lev;
    private AllianceWarManager.WarData warData;
    private bool isDestroy;
    private bool isReadyJoin;

    /// <summary>
    /// Starts true and only UnLock clears it; Refresh checks it before touching the join button.
    /// </summary>
    private bool isLock = true;

    public void SetData(RallyInfoData data)
    {
        Data = data;
    }

    private void JoinHandler()
    {
        // A remaining count of zero or below means every seat is taken; the toast stays for 3
        // seconds and no dialog opens.
        if (Data.RemainCount <= 0)
        {
            string str = "toast_rally_capacity_full";
            str = ScriptLocalization.Get(str, true);
            UIManager.inst.toast.Show(str, null, 3f, false);
        }
        else
        {
            // The rally record is read directly for its location and bossId below, so it is
            // expected to exist for this row's ID.
            var d = DBManager.inst.DB_Rally.Get(Data.DataID);
            bool ac_rally = Data.IsAcRally;

            // A wonder rally is refused while the player already has a march heading to the
            // wonder.
            if (d.IsWonderRally() && GameEngine.Instance.marchSystem.HasMarchToWonder())
            {
                string str = "toast_throne_invasion_existing_garrison_gather";
                str = ScriptLocalization.Get(str, true);
                UIManager.inst.toast.Show(str, null, 3f, false);
                return;
            }

            // The rally's AC flag is passed to the march lookup along with the player's uid.
            var allMarchs = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, ac_rally);
            // Alliance owning a fortress or temple at the rally's location, or 0 when neither is
            // there; every later building check compares against this ID.
            long buildingAllianceId = GetBuildingAllianceId(d.location.X, d.location.Y);
            for (int i = 0; i < allMarchs.Count; i++)
            {
                DB.MarchData march = allMarchs[i];
                // Only fortress, temple and alliance city build marches are looked at in this
                // loop; other march types never block joining here.
                if (march.type == DB.MarchData.MarchType.fortress_attack ||
                    march.type == DB.MarchData.MarchType.fortress_reinforce ||
                    march.type == DB.MarchData.MarchType.temple_attack ||
                    march.type == DB.MarchData.MarchType.temple_reinforce ||
                    march.type == DB.MarchData.MarchType.alliance_city_build)
                {
                    long x = 0;
                    long y = 0;
                    // A returning march is matched by where it started and an outgoing one by
                    // where it is heading, so the building it belongs to is found in both phases.
                    if (march.IsReturn)
                    {
                        x = march.startLocation.X;
                        y = march.startLocation.Y;
                    }
                    else
                    {
                        x = march.targetLocation.X;
                        y = march.targetLocation.Y;
                    }
                    // HasMarchToAllianceBuilding has already shown its toast, so the join simply
                    // stops.
                    if (HasMarchToAllianceBuilding(buildingAllianceId, x, y, ac_rally))
                        return;
                }
            }

            // Second pass: a march that belongs to some rally blocks joining if that rally targets
            // a fortress or temple owned by the same alliance as this rally's target.
            for (int i = 0; i < allMarchs.Count; ++i)
            {
                if (allMarchs[i].rallyId > 0)
                {
                    DB.RallyData rallyData = DBManager.inst.DB_Rally.Get(allMarchs[i].rallyId);
                    if (rallyData != null)
                    {
                        var allianceFortressData =
                            DBManager.inst.DB_AllianceFortress.Get(rallyData.location.X, rallyData.location.Y);
                        if (allianceFortressData != null && allianceFortressData.allianceId == buildingAllianceId)
                        {
                            // The toast depends on whether the building is the player's own
                            // alliance's, and again on AC rally or not, giving four messages.
                            if (allianceFortressData.allianceId == PlayerData.inst.allianceId)
                            {
                                if (ac_rally)
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_sent_no_rally"), null, 2.5f, false);
                                else
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
                            }
                            else
                            {
                                if (ac_rally)
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_sent_no_rally"), null, 2.5f, false);
                                else
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
                            }
                            return;
                        }
                        // The temple is checked the same way as the fortress above, with the same
                        // four messages.
                        var allianceTempleData =
                            DBManager.inst.DB_AllianceTemple.Get(rallyData.location.X, rallyData.location.Y);
                        if (allianceTempleData != null && allianceTempleData.allianceId == buildingAllianceId)
                        {
                            if (allianceTempleData.allianceId == PlayerData.inst.allianceId)
                            {
                                if (ac_rally)
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_sent_no_rally"), null, 2.5f, false);
                                else
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
                            }
                            else
                            {
                                if (ac_rally)
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_sent_no_rally"), null, 2.5f, false);
                                else
                                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
                            }
                            return;
                        }
                    }
                }
            }

            // GVE rallies also need enough hero spirit: the cost comes from the boss's static
            // config when the boss record exists, otherwise from the game config key
            // gve_boss_spirit_cost.
            if (Data.Type == RallyInfoData.RallyDataType.GVE)
            {
                WorldBossData gveBossData = DBManager.inst.DB_WorldBossDB.Get(d.bossId);
                if (null != gveBossData)
                {
                    WorldBossStaticInfo staticInfo = ConfigManager.inst.DB_WorldBoss.GetData(gveBossData.configId);
                    int nCost = staticInfo.StaminaCost;
                    // With a cost of 10 and spirit 9, error code 1200050 is shown and joining
                    // stops; at spirit 10 the check passes.
                    if (PlayerData.inst.heroData.spirit < nCost)
                    {
                        Utils.ShowException(1200050);
                        return;
                    }
                }
                else
                {
                    GameConfigInfo gameConfigInfo = ConfigManager.inst._DB_GameConfig.GetData("gve_boss_spirit_cost");
                    // If the config entry is missing, no spirit check is made and joining goes on.
                    if (null != gameConfigInfo && PlayerData.inst.heroData.spirit < gameConfigInfo.ValueInt)
                    {
                        Utils.ShowException(1200050);
                        return;
                    }
                }
            }

            // All checks passed: the allocation dialog gets the rally ID and the free troop count,
            // with RemainCount narrowed to int.
            UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter
            {
                marchType = Data.ReinforceMarchType,
                location = Data.ReinforceLocation,
                rallyId = Data.DataID,
                desTroopCount = (int)Data.RemainCount
            }
                , true, true, true);
        }
    }

    /// <summary>
    /// Looks up each alliance building type at (x, y): fortress, temple, warehouse, super mine,
    /// hospital, valhalla and portal. For each one owned by buildingId it shows a toast and records
    /// a match. Every type is checked rather than stopping at the first, so more than one toast can
    /// appear. Returns true if any matched.
    /// </summary>
    bool HasMarchToAllianceBuilding(long buildingId, long x, long y, bool isAcRally)
    {
        bool bIsBuilding = false;
        var allianceFortressData = DBManager.inst.DB_AllianceFortress.Get(x, y);
        if (allianceFortressData != null && allianceFortressData.allianceId == buildingId)
        {
            if (allianceFortressData.allianceId == PlayerData.inst.allianceId)
            {
                if (isAcRally)
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_sent_no_rally"), null, 2.5f, false);
                else
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            }
            else
            {
                if (isAcRally)
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_sent_no_rally"), null, 2.5f, false);
                else
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            }
            bIsBuilding = true;
        }
        var allianceTempleData = DBManager.inst.DB_AllianceTemple.Get(x, y);
        if (allianceTempleData != null && allianceTempleData.allianceId == buildingId)
        {
            if (allianceTempleData.allianceId == PlayerData.inst.allianceId)
            {
                if (isAcRally)
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_related_sent_no_rally"), null, 2.5f, false);
                else
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            }
            else
            {
                if (isAcRally)
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_building_sent_no_rally"), null, 2.5f, false);
                else
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            }
            bIsBuilding = true;
        }
        // Warehouse, super mine, hospital, valhalla and portal use the same two messages whatever
        // the AC flag is.
        var wareHouseData = DBManager.inst.DB_AllianceWarehouse.Get(x, y);
        if (wareHouseData != null && wareHouseData.AllianceId == buildingId)
        {
            if (wareHouseData.AllianceId == PlayerData.inst.allianceId)
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            else
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            bIsBuilding = true;
        }
        var superMineData = DBManager.inst.DB_AllianceSuperMine.Get(x, y);
        if (superMineData != null && superMineData.AllianceId == buildingId)
        {
            if (superMineData.AllianceId == PlayerData.inst.allianceId)
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            else
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            bIsBuilding = true;
        }
        var wareHospitData = DBManager.inst.DB_AllianceHospital.Get(x, y);
        if (wareHospitData != null && wareHospitData.AllianceID == buildingId)
        {
            if (wareHospitData.AllianceID == PlayerData.inst.allianceId)
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            else
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            bIsBuilding = true;
        }
        var vallData = DBManager.inst.DB_AllianceValhalla.Get(x, y);
        if (vallData != null && vallData.AllianceID == buildingId)
        {
            if (vallData.AllianceID == PlayerData.inst.allianceId)
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            else
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            bIsBuilding = true;
        }
        var portalData = DBManager.inst.DB_AlliancePortal.Get(x, y);
        if (portalData != null && portalData.AllianceId == buildingId)
        {
            if (portalData.AllianceId == PlayerData.inst.allianceId)
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_related_rally"), null, 2.5f, false);
            else
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_building_sent_no_rally"), null, 2.5f, false);
            bIsBuilding = true;
        }
        return bIsBuilding;
    }

    /// <summary>
    /// A fortress takes precedence over a temple at the same coordinates; 0 is returned when
    /// neither is present.
    /// </summary>
    public long GetBuildingAllianceId(long x, long y)
    {
        var allianceFortressData = DBManager.inst.DB_AllianceFortress.Get(x, y);
        if (allianceFortressData != null)
            return allianceFortressData.allianceId;
        var allianceTempleData = DBManager.inst.DB_AllianceTemple.Get(x, y);
        if (allianceTempleData != null)
            return allianceTempleData.allianceId;
        return 0;
    }

    private void OnDestroy()
    {
        isDestroy = true;
    }

    /// <summary>
    /// Public entry for the join click; all checks live in JoinHandler.
    /// </summary>
    public void Join()
    {
        JoinHandler();
    }

    /// <summary>
    /// Shows the locked view only; isLock is left as it is.
    /// </summary>
    public void Lock()
    {
        NGUITools.SetActive(lockContent, true);
        NGUITools.SetActive(unlockContent, false);
    }

    /// <summary>
    /// Switching to the unlocked view also sets the join button's visibility right away.
    /// </summary>
    public void UnLock()
    {
        isLock = false;
        NGUITools.SetActive(lockContent, false);
        NGUITools.SetActive(unlockContent, true);

        CheckCanJoin();
    }

    public void OnTabJoinHandler()
    {
    }

    /// <summary>
    /// Re-evaluates the join button, but does nothing until UnLock has run.
    /// </summary>
    public void Refresh()
    {
        if (!isLock)
            CheckCanJoin();
    }

    #region properties

    /// <summary>
    /// Set through SetData; join, unlock and refresh all read it, so it must be set before any of
    /// them run.
    /// </summary>
    public RallyInfoData Data { get; set; }

    #endregion

    /// <summary>
    /// The join button shows only when the rally accepts joiners and the player has not joined it
    /// yet.
    /// </summary>
    void CheckCanJoin()
    {
        NGUITools.SetActive(joinBt.gameObject, Data.CanJoin && !Data.IsJoined);
    }

    public void OnLockClickHandler()
    {
    }
}
