using System.Collections.Generic;
using DB;

/// <summary>
/// The buildings of the player's city, as the city map table holds them, looked up by id or type.
/// Every lookup reads the table, so the answers follow server updates at once.
/// </summary>
public class CityManager
{
    /// <summary>
    /// A building keeps one look for this many levels: levels 1 to 5 share icon level 1, 6 to 10
    /// icon level 2.
    /// </summary>
    private const int ICON_LEVEL_STEP = 5;

    private static CityManager _inst;

    public static CityManager inst
    {
        get
        {
            if (_inst == null)
                _inst = new CityManager();
            return _inst;
        }
    }

    /// <summary>
    /// The resources a city produces and stores.
    /// </summary>
    public enum ResourceTypes
    {
        FOOD,
        WOOD,
        ORE,
        SILVER
    }

    public class BuildingItem
    {
        public long mID;
        /// <summary>
        /// The building's id as the server names it in requests; the same as mID.
        /// </summary>
        public long mBuildingId;
        public long mCityId;
        public string mType;
        public int mLevel;
        public long mTrainingJobID;
        /// <summary>
        /// The building's construction or deconstruction job; 0 while none runs.
        /// </summary>
        public long mBuildingJobID;
        /// <summary>The building's prestige (glory) level.</summary>
        public int mGloryLevel;
        /// <summary>The plot (slot) the building stands on.</summary>
        public long mSlotid;

        /// <summary>
        /// The type name ("farm", "stronghold"...) of a building config id; empty for an unknown id.
        /// </summary>
        public static string GetBuildingTypeByTypeId(long typeId)
        {
            BuildingInfo info = ConfigManager.inst.DB_Building.GetData(typeId);
            return info == null ? string.Empty : info.Type;
        }
    }

    /// <summary>
    /// Null while the city has no stronghold, as before the city data has loaded.
    /// </summary>
    public BuildingItem mStronghold
    {
        get { return GetBuildingFromType("stronghold"); }
    }

    /// <summary>
    /// The tile of the player's city; all zero before the city data has loaded.
    /// </summary>
    public Coordinate Location
    {
        get
        {
            CityData city = PlayerData.inst.playerCityData;
            return city == null ? new Coordinate() : city.cityLocation;
        }
    }

    /// <summary>
    /// Adds amount (negative to take away) to the count of a troop id in the city, and tells the
    /// city's troop listeners.
    /// </summary>
    public void OffsetTroopTypeCount(string troopId, int amount)
    {
        CityData city = PlayerData.inst.playerCityData;
        if (city == null)
            return;
        long count;
        city.troops.TryGetValue(troopId, out count);
        city.troops[troopId] = count + amount;
        DBManager.inst.DB_City.Publish_OnDataUpdate(city.cityId, CityDB.ActionType.troop);
    }

    public BuildingItem GetBuildingFromID(long id)
    {
        List<BuildingItem> buildings = GetBuildings();
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].mID == id)
                return buildings[i];
        }
        return null;
    }

    public BuildingItem FindBuildingItem(long buildingId)
    {
        return GetBuildingFromID(buildingId);
    }

    /// <summary>
    /// The first building of the type; null when the city has none.
    /// </summary>
    public BuildingItem GetBuildingFromType(string type)
    {
        List<BuildingItem> buildings = GetBuildings();
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].mType == type)
                return buildings[i];
        }
        return null;
    }

    public List<BuildingItem> GetBuildingsByType(string type)
    {
        List<BuildingItem> buildings = GetBuildings();
        return buildings.FindAll(b => b.mType == type);
    }

    /// <summary>
    /// The level of the highest building of the type; 0 when the city has none.
    /// </summary>
    public int GetHighestBuildingLevelFor(string type)
    {
        int highest = 0;
        List<BuildingItem> buildings = GetBuildings();
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].mType == type && buildings[i].mLevel > highest)
                highest = buildings[i].mLevel;
        }
        return highest;
    }

    public int GetIconLevelFromBuildingLevel(long level, string type)
    {
        if (level < 1)
            return 1;
        return (int)((level - 1) / ICON_LEVEL_STEP) + 1;
    }

    /// <summary>
    /// One row per building type the city has, with its highest level: rural buildings (the ones
    /// producing resources) into rural, the others into urban, in building id order.
    /// </summary>
    public void GetBuildingLevelData(System.Collections.ArrayList rural, System.Collections.ArrayList urban)
    {
        List<BuildingItem> buildings = GetBuildings();
        List<string> types = new List<string>();
        for (int i = 0; i < buildings.Count; i++)
        {
            if (!types.Contains(buildings[i].mType))
                types.Add(buildings[i].mType);
        }
        for (int i = 0; i < types.Count; i++)
        {
            int level = GetHighestBuildingLevelFor(types[i]);
            StrongholdInfoDlg.BuildingLevelInfo row = new StrongholdInfoDlg.BuildingLevelInfo(types[i] + "_name", level);
            BuildingInfo info = ConfigManager.inst.DB_Building.GetData(types[i], level);
            if (info != null && info.GenerateInHour > 0)
                rural.Add(row);
            else
                urban.Add(row);
        }
    }

    /// <summary>
    /// The building whose construction job is running (the one in flux); null when none is.
    /// </summary>
    public BuildingItem FindFluxBuilding()
    {
        List<BuildingItem> buildings = GetBuildings();
        for (int i = 0; i < buildings.Count; i++)
        {
            JobHandle job = JobManager.Instance.GetUnfinishedJob(buildings[i].mBuildingJobID);
            if (job != null && job.GetJobEvent() == JobEvent.JOB_BUILDING_CONSTRUCTION)
                return buildings[i];
        }
        return null;
    }

    public void CancelBuild(long buildingId, System.Action callback)
    {
        SendBuildingRequest("City:cancelBuild", buildingId, null, callback);
    }

    public void CancelDeconstruct(long buildingId, System.Action callback)
    {
        SendBuildingRequest("City:cancelDeconstruct", buildingId, null, callback);
    }

    /// <summary>
    /// Stops the building's training job.
    /// </summary>
    public void CancelTrain(long buildingId, System.Action callback)
    {
        SendBuildingRequest("City:cancelTrain", buildingId, null, callback);
    }

    /// <summary>
    /// Takes the building down over time seconds; 0 asks for it to go at once.
    /// </summary>
    public void DeconstructBuilding(long buildingId, int time, System.Action callback)
    {
        System.Collections.Hashtable extra = new System.Collections.Hashtable();
        extra["instant"] = time == 0;
        extra["time"] = time;
        SendBuildingRequest("City:deconstruct", buildingId, extra, callback);
    }

    /// <summary>
    /// The callback runs once the server has accepted the request.
    /// </summary>
    private void SendBuildingRequest(string action, long buildingId, System.Collections.Hashtable extra, System.Action callback)
    {
        System.Collections.Hashtable param = extra != null ? extra : new System.Collections.Hashtable();
        param[ServerConst.str_city_id] = PlayerData.inst.cityId;
        param["building_id"] = buildingId;
        MessageHub.inst.GetPortByAction(action).SendRequest(param, delegate(bool ret, object data)
        {
            if (ret && callback != null)
                callback();
        }, true);
    }

    /// <summary>
    /// The unfinished job of one of the events whose data names the building; 0 when none.
    /// </summary>
    private static long FindBuildingJobID(long buildingId, params JobEvent[] events)
    {
        for (int e = 0; e < events.Length; e++)
        {
            foreach (JobHandle job in JobManager.Instance.GetJobDictByClass(events[e]).Values)
            {
                System.Collections.Hashtable data = job.Data as System.Collections.Hashtable;
                if (data != null && !job.IsFinished() && Utils.TryParseLong(data, "building_id") == buildingId)
                    return job.GetJobID();
            }
        }
        return 0;
    }

    private List<BuildingItem> GetBuildings()
    {
        List<BuildingItem> result = new List<BuildingItem>();
        List<CityMapData> rows = DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId);
        for (int i = 0; i < rows.Count; i++)
        {
            CityMapData row = rows[i];
            BuildingItem item = new BuildingItem();
            item.mID = row.buildingId;
            item.mBuildingId = row.buildingId;
            item.mCityId = row.cityId;
            item.mType = BuildingItem.GetBuildingTypeByTypeId(row.typeId);
            item.mLevel = row.level;
            item.mBuildingJobID = FindBuildingJobID(row.buildingId, JobEvent.JOB_BUILDING_CONSTRUCTION, JobEvent.JOB_BUILDING_DECONSTRUCTION);
            item.mTrainingJobID = FindBuildingJobID(row.buildingId, JobEvent.JOB_TRAIN_TROOP);
            item.mGloryLevel = row.gloryLevel;
            item.mSlotid = row.slotId;
            result.Add(item);
        }
        return result;
    }
}
