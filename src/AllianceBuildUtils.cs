using System;
using System.Collections.Generic;
using DB;
using I2.Loc;

/// <summary>
/// Lookups shared by the alliance building dialogs: the building on a tile of a given kind, its
/// name, state, durability, stationed marches and, in an alliance war, its ore.
/// </summary>
public static partial class AllianceBuildUtils
{
    /// <summary>
    /// The alliance building of that kind standing at location, or null.
    /// </summary>
    internal static AllianceBuildingData GetBuildingData(TileType tileType, Coordinate location)
    {
        switch (tileType)
        {
            case TileType.AllianceWarehouse:
                return DBManager.inst.DB_AllianceWarehouse.GetDataByCoordinate(location);
            case TileType.AllianceSuperMine:
                return DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(location);
            case TileType.AlliancePortal:
                return DBManager.inst.DB_AlliancePortal.GetDataByCoordinate(location);
            case TileType.AllianceHospital:
                return DBManager.inst.DB_AllianceHospital.GetDataByCoordinate(location);
            case TileType.AllianceTemple:
                return DBManager.inst.DB_AllianceTemple.GetDataByCoordinate(location);
        }
        return null;
    }

    /// <summary>
    /// The player's alliance's building of that config, of whatever kind.
    /// </summary>
    private static AllianceBuildingData GetMyBuildingData(long configId)
    {
        AllianceBuildingData data = DBManager.inst.DB_AllianceWarehouse.GetMyDataByBuildingConfigId(configId);
        if (data == null)
            data = DBManager.inst.DB_AllianceSuperMine.GetMyDataByBuildingConfigId(configId);
        if (data == null)
            data = DBManager.inst.DB_AlliancePortal.GetMyDataByBuildingConfigId(configId);
        if (data == null)
            data = DBManager.inst.DB_AllianceHospital.GetMyDataByBuildingConfigId(configId);
        if (data == null)
            data = DBManager.inst.DB_AllianceTemple.GetMyDataByBuildingConfigId(configId);
        return data;
    }

    public static long GetBuildingConfigId(TileData tileData)
    {
        if (tileData.TileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = tileData.FortressData;
            return fortress != null ? fortress.ConfigId : 0;
        }
        AllianceBuildingData data = GetBuildingData(tileData.TileType, tileData.Location);
        return data != null ? data.ConfigId : 0;
    }

    /// <summary>
    /// The ids of the marches stationed in the building; empty when there is none.
    /// </summary>
    public static List<long> GetAllianceBuildingMarchData(TileType tileType, Coordinate location)
    {
        if (tileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
            return fortress != null ? new List<long>(fortress.Troops.Values) : new List<long>();
        }
        AllianceBuildingData data = GetBuildingData(tileType, location);
        return data != null ? new List<long>(data.Troops.Values) : new List<long>();
    }

    /// <summary>
    /// The name the alliance gave the building, else the name of its kind.
    /// </summary>
    public static string GetAllianceBuildingName(TileType tileType, Coordinate location)
    {
        string name;
        long configId;
        if (tileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
            if (fortress == null)
                return string.Empty;
            name = fortress.Name;
            configId = fortress.ConfigId;
        }
        else
        {
            AllianceBuildingData data = GetBuildingData(tileType, location);
            if (data == null)
                return string.Empty;
            name = data.Name;
            configId = data.ConfigId;
        }
        if (!string.IsNullOrEmpty(name))
            return name;
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(configId);
        return info != null ? info.LocalName : string.Empty;
    }

    public static string GetAllianceBuildingStateString(Coordinate location, TileType tileType)
    {
        string state;
        if (tileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
            state = fortress != null ? fortress.State : null;
        }
        else
        {
            AllianceBuildingData data = GetBuildingData(tileType, location);
            state = data != null ? data.State : null;
        }
        switch (state)
        {
            case null:
                return ScriptLocalization.Get("alliance_fort_status_not_built");
            case "unComplete":
                return ScriptLocalization.Get("alliance_fort_status_unfinished");
            case "building":
                return ScriptLocalization.Get("alliance_fort_status_under_construction");
            default:
                return ScriptLocalization.Get("alliance_war_built_name");
        }
    }

    public static long GetFullDurability(long configId)
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(configId);
        return info != null ? info.MaxDurability : 0;
    }

    /// <summary>
    /// The durability of the player's alliance's building of that config; 0 when it has none.
    /// </summary>
    public static long CalcMyAllianceBuildingDurability(long configId)
    {
        AllianceBuildingData data = GetMyBuildingData(configId);
        return data != null ? data.Durability : 0;
    }

    public static long GetAllianceBuildingMaxTroopCount(Coordinate location, TileType tileType)
    {
        if (tileType == TileType.AllianceFortress)
        {
            AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
            return fortress != null ? fortress.MaxTroopsCount : 0;
        }
        AllianceBuildingData data = GetBuildingData(tileType, location);
        return data != null ? data.MaxTroopsCount : 0;
    }

    public static long GetMaxTroopCount(AllianceFortressData fortressData)
    {
        return fortressData.MaxTroopsCount;
    }

    /// <summary>
    /// The marches stationed in the fortress, shown one per slot.
    /// </summary>
    public static List<long> GetSlotData(AllianceFortressData fortressData)
    {
        return new List<long>(fortressData.Troops.Values);
    }

    /// <summary>
    /// The player's march stationed in the fortress; 0 when the player has none there.
    /// </summary>
    public static long GetMyTroopId(AllianceFortressData fortressData)
    {
        return StationedTroops.MyMarchId(fortressData.Troops);
    }

    public static bool HasAllianceFortress(long allianceId)
    {
        return DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceId).Count > 0;
    }

    /// <summary>
    /// Whether the troops holding the building are of that alliance: the alliance of the first
    /// stationed march, 0 when no march is stationed there.
    /// </summary>
    public static bool IsSomeAllianceTroop(TileData tileData, long allianceId)
    {
        List<long> marchIds = GetAllianceBuildingMarchData(tileData.TileType, tileData.Location);
        long troopAllianceId = 0;
        for (int i = 0; i < marchIds.Count; i++)
        {
            MarchData march = DBManager.inst.DB_March.Get(marchIds[i]);
            if (march != null)
            {
                troopAllianceId = march.ownerAllianceId;
                break;
            }
        }
        return troopAllianceId == allianceId;
    }

    /// <summary>
    /// The fortress or temple on the tile, the only buildings that hold ore in an alliance war.
    /// </summary>
    private static object GetOreBuildingData(TileData tileData)
    {
        if (tileData.TileType == TileType.AllianceFortress)
            return tileData.FortressData;
        if (tileData.TileType == TileType.AllianceTemple)
            return tileData.TempleData;
        return null;
    }

    public static long GetAllianceBuildingLeftOreAmount(TileData tileData)
    {
        return AllianceWarOreModel.GetBuildingCurrentOre(GetOreBuildingData(tileData));
    }

    public static long GetAllianceBuildingOreLostSpeed(TileData tileData)
    {
        return AllianceWarOreModel.GetBuildingOreLostSpeed(GetOreBuildingData(tileData));
    }

    /// <summary>
    /// The ore left in all of the alliance's fortresses and its temple.
    /// </summary>
    public static long GetAllianceTotalLeftOreAmount(long allianceId)
    {
        long ore = 0;
        List<AllianceFortressData> fortresses = DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceId);
        for (int i = 0; i < fortresses.Count; i++)
            ore += fortresses[i].AcOre;
        AllianceTempleData temple = DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceId);
        if (temple != null)
            ore += temple.AcOre;
        return ore;
    }

    /// <summary>
    /// Only the alliance's officers and leader may demolish its buildings.
    /// </summary>
    public static bool HasRightToDemolish()
    {
        AllianceData alliance = PlayerData.inst.allianceData;
        if (alliance == null)
            return false;
        AllianceMemberData member = alliance.members.Get(PlayerData.inst.uid);
        return member != null && member.title >= 4;
    }
    /// <summary>
    /// The icon of an alliance building category (AllianceBuilding_type): the picture in the
    /// alliance textures named like the category's map model.
    /// </summary>
    public static string GetIconPathByAllianceBuildingType(int type)
    {
        return "Texture/Alliance/" + MapUtils.GetAllianceBuildingPrefab(type);
    }

    /// <summary>
    /// The troops of the marches stationed in the fortress.
    /// </summary>
    public static long GetCurrentTroopCount(AllianceFortressData fortressData)
    {
        return StationedTroops.CountTroops(fortressData.Troops);
    }

    /// <summary>
    /// The durability of the fortress now; 0 for an unknown fortress.
    /// </summary>
    public static long CalcCurrentFortressDurabilityByFortressId(long fortressId)
    {
        AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.Get(fortressId);
        return fortress != null ? fortress.Durability : 0;
    }

    /// <summary>
    /// The seconds left of the fortress's running job; 0 when none runs.
    /// </summary>
    public static long GetBuildingJobLeftTime(AllianceFortressData fortressData)
    {
        return JobLeftTime(fortressData.JobId);
    }

    /// <summary>
    /// The seconds left of the job; 0 when it is not running.
    /// </summary>
    private static long JobLeftTime(long jobId)
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);
        return job != null ? job.LeftTime() : 0;
    }

    /// <summary>
    /// Whether the player's alliance has a boss summoned at its portal now.
    /// </summary>
    public static bool isAllianceBossSummoned()
    {
        return DBManager.inst.DB_AllianceBoss.GetAllianceBossData() != null;
    }

    /// <summary>
    /// Asks the server how many troops the fortress can hold and keeps the answer as its
    /// MaxTroopsCount, as WonderUtils does for the wonder; onLoaded runs once the answer is in
    /// (also when the request failed, with the limit known before).
    /// </summary>
    public static void LoadMaxTroopCount(AllianceFortressData fortressData, bool isAcMarch, Action onLoaded)
    {
        LoadCapacity(fortressData.Location, isAcMarch, fortressData.MaxTroopsCount, capacity =>
        {
            fortressData.MaxTroopsCount = capacity;
            onLoaded();
        });
    }

    /// <summary>
    /// The same for the other alliance buildings and the Valhalla.
    /// </summary>
    public static void LoadAllianceBuildingMaxTroopCount(Coordinate location, TileType tileType, bool isAcMarch, Action onLoaded)
    {
        AllianceBuildingData building = GetBuildingData(tileType, location);
        AllianceValhallaData valhalla = tileType == TileType.AllianceValhalla ? DBManager.inst.DB_AllianceValhalla.GetDataByCoordinate(location) : null;
        long known = building != null ? building.MaxTroopsCount : (valhalla != null ? valhalla.MaxTroopsCount : 0);
        LoadCapacity(location, isAcMarch, known, capacity =>
        {
            if (building != null)
                building.MaxTroopsCount = capacity;
            if (valhalla != null)
                valhalla.MaxTroopsCount = capacity;
            onLoaded();
        });
    }

    /// <summary>
    /// "Map:getAllianceBuildingCapacity" (payload: capacity, as the wonder's) is our own reading:
    /// the client names no call for an alliance building's capacity.
    /// </summary>
    private static void LoadCapacity(Coordinate location, bool isAcMarch, long known, Action<long> done)
    {
        RequestManager.inst.SendRequest("Map:getAllianceBuildingCapacity", Utils.Hash(
            "k", location.K,
            "x", location.X,
            "y", location.Y,
            "is_ac_march", isAcMarch ? 1 : 0), (ret, data) =>
        {
            long capacity = known;
            if (ret)
                WonderUtils.ReadCapacity(data, ref capacity);
            done(capacity);
        }, true);
    }
}
