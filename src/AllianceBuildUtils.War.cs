using System.Collections.Generic;
using DB;
using I2.Loc;

/// <summary>
/// The troop counts, jobs, super mine gathering, war ore and portal boss lookups of the alliance
/// building dialogs.
/// </summary>
public static partial class AllianceBuildUtils
{
    /// <summary>
    /// The troops of the marches stationed in the building: the alliance war marches when
    /// isAcMarch, else the others.
    /// </summary>
    public static long GetAllianceBuildingCurrentTroopCount(Coordinate location, TileType tileType, bool isAcMarch = false)
    {
        return CountTroops(GetAllianceBuildingMarchData(tileType, location), isAcMarch);
    }

    /// <summary>
    /// The alliance war marches stationed in the building.
    /// </summary>
    public static List<long> GetAllianceBuildingAcMarchData(TileType tileType, Coordinate location)
    {
        List<long> marchIds = GetAllianceBuildingMarchData(tileType, location);
        return marchIds.FindAll(id =>
        {
            MarchData march = DBManager.inst.DB_March.Get(id);
            return march != null && march.IsAcMarch;
        });
    }

    /// <summary>
    /// The troops of the alliance war marches stationed in the fortress.
    /// </summary>
    public static long GetCurrentAcTroopCount(AllianceFortressData fortressData)
    {
        return CountTroops(GetAllianceBuildingMarchData(TileType.AllianceFortress, fortressData.Location), true);
    }

    private static long CountTroops(List<long> marchIds, bool isAcMarch)
    {
        long count = 0;
        for (int i = 0; i < marchIds.Count; i++)
        {
            MarchData march = DBManager.inst.DB_March.Get(marchIds[i]);
            if (march != null && march.IsAcMarch == isAcMarch)
                count += march.troopsInfo.totalCount;
        }
        return count;
    }

    /// <summary>
    /// The seconds left of the building's running job; 0 when none runs.
    /// </summary>
    public static long GetBuildingJobRemainedTime(Coordinate location, TileType tileType)
    {
        if (tileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
            return fortress != null ? GetBuildingJobLeftTime(fortress) : 0;
        }
        AllianceBuildingData data = GetBuildingData(tileType, location);
        if (data == null)
            return 0;
        return JobLeftTime(data.JobId);
    }

    /// <summary>
    /// The durability of the building with that id and config; 0 when it is not known.
    /// </summary>
    public static long CalcAllianceBuildingDurability(long configId, long buildingId)
    {
        AllianceBuildingData data = DBManager.inst.DB_AllianceWarehouse.Get(buildingId);
        if (data == null || data.ConfigId != configId)
            data = DBManager.inst.DB_AllianceSuperMine.Get(buildingId);
        if (data == null || data.ConfigId != configId)
            data = DBManager.inst.DB_AlliancePortal.Get(buildingId);
        if (data == null || data.ConfigId != configId)
            data = DBManager.inst.DB_AllianceHospital.Get(buildingId);
        if (data == null || data.ConfigId != configId)
            data = DBManager.inst.DB_AllianceTemple.Get(buildingId);
        if (data != null && data.ConfigId == configId)
            return data.Durability;
        AllianceValhallaData valhalla = DBManager.inst.DB_AllianceValhalla.Get(buildingId);
        return valhalla != null && valhalla.ConfigId == configId ? valhalla.Durability : 0;
    }

    /// <summary>
    /// What the march in the player's alliance's super mine of that config gathered so far; -1
    /// when no march gathers there.
    /// </summary>
    public static long GetSuperMineGatheredResources(long configId)
    {
        AllianceSuperMineData mine = DBManager.inst.DB_AllianceSuperMine.GetMyDataByBuildingConfigId(configId);
        if (mine == null || mine.CurrentTroopId == 0 || mine.GatherStartTime <= 0)
            return -1;
        long seconds = NetServerTime.inst.ServerTimestamp - mine.GatherStartTime;
        if (seconds < 0)
            seconds = 0;
        long gathered = (long)(mine.GatherSpeed * seconds);
        return gathered < mine.Resources ? gathered : mine.Resources;
    }

    /// <summary>
    /// The resources left in the mine, less what the gathering march has taken since.
    /// </summary>
    public static long GetSuperMineRemainingResources(long configId)
    {
        AllianceSuperMineData mine = DBManager.inst.DB_AllianceSuperMine.GetMyDataByBuildingConfigId(configId);
        if (mine == null)
            return 0;
        long gathered = GetSuperMineGatheredResources(configId);
        return gathered > 0 ? mine.Resources - gathered : mine.Resources;
    }

    /// <summary>
    /// The gathering speed of the mine at location, per hour ("12,000/h").
    /// </summary>
    public static string GetSuperMineGatheringSpeed(long configId, Coordinate location)
    {
        AllianceSuperMineData mine = DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(location);
        if (mine == null || mine.ConfigId != configId)
            mine = DBManager.inst.DB_AllianceSuperMine.GetMyDataByBuildingConfigId(configId);
        double speed = mine != null && mine.CurrentTroopId != 0 ? mine.GatherSpeed : 0;
        return string.Format("{0}/h", Utils.FormatThousands(((long)(speed * 3600)).ToString()));
    }

    /// <summary>
    /// The ore of a building of that config that cannot be plundered in an alliance war.
    /// </summary>
    public static long GetAllianceBuildingProtectedOreAmount(long configId)
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(configId);
        return info != null ? info.AcOreProtect : 0;
    }

    /// <summary>
    /// The ore the fortress or temple on the tile is meant to hold in an alliance war.
    /// </summary>
    public static long GetAllianceBuildingRecommandOreAmount(TileData tileData)
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(GetBuildingConfigId(tileData));
        return info != null ? info.AcOreRecommend : 0;
    }

    /// <summary>
    /// Summoned while the alliance's boss is out, cooling down while a job runs on the portal,
    /// else ready.
    /// </summary>
    public static AlliancePortalData.BossSummonState GetAlliancePortalBossSummonState()
    {
        if (isAllianceBossSummoned())
            return AlliancePortalData.BossSummonState.ACTIVATED;
        AlliancePortalData portal = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
        if (portal != null && GetPortalCoolDownTime(portal) > 0)
            return AlliancePortalData.BossSummonState.COOLING_DOWN;
        return AlliancePortalData.BossSummonState.CAN_ACTIVATE;
    }

    public static string GetAllianceBossSummonDesc()
    {
        switch (GetAlliancePortalBossSummonState())
        {
            case AlliancePortalData.BossSummonState.ACTIVATED:
                return ScriptLocalization.Get("alliance_portal_status_summoned");
            case AlliancePortalData.BossSummonState.COOLING_DOWN:
                AlliancePortalData portal = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
                return ScriptLocalization.Get("alliance_portal_status_cooldown") + " " + Utils.FormatTime((int)GetPortalCoolDownTime(portal));
            default:
                return ScriptLocalization.Get("alliance_portal_status_ready");
        }
    }

    private static long GetPortalCoolDownTime(AlliancePortalData portal)
    {
        return JobLeftTime(portal.JobId);
    }
}
