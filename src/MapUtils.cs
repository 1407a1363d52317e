using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World map shortcuts: which kingdoms the player can reach, and the models the map shows for
/// cities, alliance buildings and march paths.
/// </summary>
public static class MapUtils
{
    private const int CITY_LEVEL_COUNT = 30;

    private static string[] _cityPrefabNames;

    /// <summary>
    /// The city model for each stronghold level: index 0 for level 1.
    /// </summary>
    public static string[] CityPrefabNames
    {
        get
        {
            if (_cityPrefabNames == null)
            {
                _cityPrefabNames = new string[CITY_LEVEL_COUNT];
                for (int i = 0; i < CITY_LEVEL_COUNT; i++)
                    _cityPrefabNames[i] = "tiles_city_lv" + (i + 1);
            }
            return _cityPrefabNames;
        }
    }

    private static readonly Dictionary<int, string> AllianceBuildingPrefabs = new Dictionary<int, string>
    {
        { (int)AllianceBuilding_type.Fortress, "tiles_alliance_fortress" },
        { (int)AllianceBuilding_type.Turret, "tiles_alliance_turret" },
        { (int)AllianceBuilding_type.Warehouse, "tiles_alliance_warehouse" },
        { (int)AllianceBuilding_type.Farm, "tiles_alliance_farm" },
        { (int)AllianceBuilding_type.Sawmill, "tiles_alliance_sawmill" },
        { (int)AllianceBuilding_type.Mine, "tiles_alliance_mine" },
        { (int)AllianceBuilding_type.Hourse, "tiles_alliance_house" },
        { (int)AllianceBuilding_type.Portal, "tiles_alliance_portal" },
        { (int)AllianceBuilding_type.Hospital, "tiles_alliance_hospital" },
        { (int)AllianceBuilding_type.Valhalla, "tiles_alliance_valhalla" },
        { (int)AllianceBuilding_type.Temple, "tiles_alliance_dragon_altar" },
    };

    /// <summary>
    /// The map model of an alliance building category (AllianceBuilding_type); null for an
    /// unknown one.
    /// </summary>
    public static string GetAllianceBuildingPrefab(int type)
    {
        string name;
        AllianceBuildingPrefabs.TryGetValue(type, out name);
        return name;
    }

    /// <summary>
    /// True for the kingdom of the pit event while the player is in it; from outside the pit no
    /// kingdom on the map is the pit.
    /// </summary>
    public static bool IsPitWorld(long worldId)
    {
        return PlayerData.inst.IsInPit && worldId == PlayerData.inst.userData.current_world_id;
    }

    /// <summary>
    /// The map can only be moved within the kingdom the player is in, and not from the pit.
    /// </summary>
    public static bool CanGotoTarget(long worldId)
    {
        return !PlayerData.inst.IsInPit && worldId == PlayerData.inst.userData.current_world_id;
    }

    /// <summary>
    /// A new copy of the prefab at path (under Resources); null when there is none.
    /// </summary>
    public static GameObject Instantiate(string path)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
            return null;
        return Object.Instantiate(prefab);
    }
}
