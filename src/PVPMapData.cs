using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The world map's data: the kingdom the player was placed in, and the tiles of the blocks the
/// map has loaded. MapData exists from Initialize on.
/// </summary>
public class PVPMapData
{
    /// <summary>
    /// Tiles are loaded and refreshed in square blocks of this many tiles a side.
    /// </summary>
    public const int BLOCK_SIZE = 20;

    /// <summary>
    /// The size of a block in tiles (x columns, y rows).
    /// </summary>
    public UnityEngine.Vector2 TilesPerBlock
    {
        get { return new UnityEngine.Vector2(BLOCK_SIZE, BLOCK_SIZE); }
    }

    public static PVPMapData MapData { get; private set; }

    /// <summary>
    /// The kingdom table of the login payload; null until LoadKingdom.
    /// </summary>
    public static Hashtable Kingdom { get; private set; }

    private readonly Dictionary<Coordinate, TileData> _tiles = new Dictionary<Coordinate, TileData>();

    /// <summary>
    /// Starts with an empty map; a map loaded before is dropped.
    /// </summary>
    public static void Initialize()
    {
        MapData = new PVPMapData();
    }

    public static void LoadKingdom(Hashtable kingdom)
    {
        Kingdom = kingdom;
    }

    /// <summary>
    /// Where the tile lies in the scene, as the world map lays it out.
    /// </summary>
    public UnityEngine.Vector3 ConvertTileKXYToWorldPosition(Coordinate location)
    {
        PVPMap map = PVPSystem.Instance.Map;
        return map.transform.TransformPoint(map.TilePosition(location));
    }

    /// <summary>
    /// Stores the tile, replacing what was known about its location.
    /// </summary>
    public void SetTile(TileData tile)
    {
        _tiles[tile.Location] = tile;
    }

    /// <summary>
    /// The loaded tile at location; null when the map has not loaded it.
    /// </summary>
    public TileData GetReferenceAt(Coordinate location)
    {
        TileData tile;
        _tiles.TryGetValue(location, out tile);
        return tile;
    }

    /// <summary>
    /// Forgets the tiles of the block that holds location, so that they are loaded again, and
    /// then reports success.
    /// </summary>
    public void RefreshBlock(Coordinate location, Action<bool, object> callback)
    {
        long blockX = location.X / BLOCK_SIZE;
        long blockY = location.Y / BLOCK_SIZE;
        List<Coordinate> stale = new List<Coordinate>();
        foreach (Coordinate c in _tiles.Keys)
        {
            if (c.K == location.K && c.X / BLOCK_SIZE == blockX && c.Y / BLOCK_SIZE == blockY)
                stale.Add(c);
        }
        for (int i = 0; i < stale.Count; i++)
            _tiles.Remove(stale[i]);

        if (callback != null)
            callback(true, null);
    }

    /// <summary>
    /// The closest loaded food (Resource1) or wood (Resource2) tile that nobody holds, in the
    /// kingdom of location; null when there is none.
    /// </summary>
    public TileData GetSingleNearFarmOrSwamill(Coordinate location)
    {
        return GetNearest(location, tile =>
            (tile.TileType == TileType.Resource1 || tile.TileType == TileType.Resource2) && tile.UserData == null);
    }

    /// <summary>
    /// The closest loaded monster tile in the kingdom of location; null when there is none.
    /// </summary>
    public TileData GetSingleNearMonster(Coordinate location)
    {
        return GetNearest(location, tile => tile.TileType == TileType.Encounter);
    }

    private TileData GetNearest(Coordinate location, Predicate<TileData> match)
    {
        TileData nearest = null;
        long nearestDistance = long.MaxValue;
        foreach (TileData tile in _tiles.Values)
        {
            if (tile.Location.K != location.K || !match(tile))
                continue;
            long dx = tile.Location.X - location.X;
            long dy = tile.Location.Y - location.Y;
            long distance = dx * dx + dy * dy;
            if (distance < nearestDistance)
            {
                nearest = tile;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
