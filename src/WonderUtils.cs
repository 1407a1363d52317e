/// <summary>
/// Answers about the wonder of a kingdom and its towers on the world map.
/// </summary>
public static class WonderUtils
{
    /// <summary>
    /// True when the tile at location holds the wonder; false while the map has not loaded it.
    /// </summary>
    public static bool IsWonder(Coordinate location)
    {
        return GetTileType(location) == TileType.Wonder;
    }

    /// <summary>
    /// True when the tile at location holds a wonder tower; false while the map has not loaded it.
    /// </summary>
    public static bool IsWonderTower(Coordinate location)
    {
        return GetTileType(location) == TileType.WonderTower;
    }

    /// <summary>
    /// Asks the server how many troops the wonder of the kingdom can hold and keeps the answer
    /// as the wonder's MaxTroopsCount; done gets the capacity now known (also when the request
    /// failed).
    /// </summary>
    public static void LoadWonderCapacity(long worldId, System.Action<long> done)
    {
        System.Collections.Hashtable postData = new System.Collections.Hashtable();
        postData.Add("world_id", worldId);
        RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
        {
            DB.WonderData wonder = DB.DBManager.inst.DB_Wonder.Get(worldId);
            long capacity = wonder != null ? wonder.MaxTroopsCount : 0;
            if (ret)
                ReadCapacity(data, ref capacity);
            if (wonder != null)
                wonder.MaxTroopsCount = capacity;
            done(capacity);
        }, true);
    }

    /// <summary>
    /// As LoadWonderCapacity, for one tower of the wonder.
    /// </summary>
    public static void LoadWonderTowerCapacity(long worldId, long towerId, System.Action<long> done)
    {
        System.Collections.Hashtable postData = new System.Collections.Hashtable();
        postData.Add("world_id", worldId);
        postData.Add("tower_id", towerId);
        RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
        {
            DB.WonderTowerData tower = DB.DBManager.inst.DB_WonderTower.Get(worldId, towerId);
            long capacity = tower != null ? tower.MaxTroopsCount : 0;
            if (ret)
                ReadCapacity(data, ref capacity);
            if (tower != null)
                tower.MaxTroopsCount = capacity;
            done(capacity);
        }, true);
    }

    /// <summary>
    /// The reply's "capacity", raised to 0 when negative; a missing or unreadable one leaves
    /// capacity as it was.
    /// </summary>
    internal static void ReadCapacity(object data, ref long capacity)
    {
        System.Collections.Hashtable reply = data as System.Collections.Hashtable;
        long result;
        if (reply != null && reply.ContainsKey("capacity") && long.TryParse(reply["capacity"].ToString(), out result))
            capacity = result;
        if (capacity < 0)
            capacity = 0;
    }

    private static TileType GetTileType(Coordinate location)
    {
        if (PVPMapData.MapData == null)
            return TileType.None;
        TileData tile = PVPMapData.MapData.GetReferenceAt(location);
        return tile == null ? TileType.None : tile.TileType;
    }
}
