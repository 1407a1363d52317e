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

    private static TileType GetTileType(Coordinate location)
    {
        if (PVPMapData.MapData == null)
            return TileType.None;
        TileData tile = PVPMapData.MapData.GetReferenceAt(location);
        return tile == null ? TileType.None : tile.TileType;
    }
}
