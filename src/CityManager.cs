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
            item.mLevel = (int)row.level;
            result.Add(item);
        }
        return result;
    }
}
