using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The world map's data: the kingdom the player was placed in, and the tiles of the blocks the
/// map has loaded. MapData exists from Initialize on.
/// </summary>
public class PVPMapData : DynamicMapData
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
    /// Starts with an empty map; a map loaded before is dropped, with its tiles' views.
    /// </summary>
    public static void Initialize()
    {
        if (MapData != null)
            MapData.UnloadTiles(tile => true);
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
    /// Where the top left corner of the kingdom at place (x, y) of the kingdom spiral
    /// (HelixArrayCalaculater) lies on the map, in map units: each kingdom spans
    /// MiniMapCamera.KINGDOM_WIDTH by KINGDOM_HEIGHT tiles laid out as the world map lays them.
    /// </summary>
    public UnityEngine.Vector2 CalculateKingdomPixelOrigin(int x, int y)
    {
        PVPMap map = PVPSystem.Instance.Map;
        float kingdomWidth = MiniMapCamera.KINGDOM_WIDTH * map.tileWidth;
        float kingdomHeight = MiniMapCamera.KINGDOM_HEIGHT * map.tileHeight * 0.5f;
        return new UnityEngine.Vector2(x * kingdomWidth, -y * kingdomHeight);
    }

    /// <summary>
    /// The tile (kingdom and place in it) at a place of the whole world map.
    /// </summary>
    public override Coordinate ConvertWorldCoordinateToKXY(WorldCoordinate location)
    {
        int kingdomX = FloorDiv(location.X, MiniMapCamera.KINGDOM_WIDTH);
        int kingdomY = FloorDiv(location.Y, MiniMapCamera.KINGDOM_HEIGHT);
        return new Coordinate(GetKingdomId(kingdomX, kingdomY),
            location.X - kingdomX * MiniMapCamera.KINGDOM_WIDTH,
            location.Y - kingdomY * MiniMapCamera.KINGDOM_HEIGHT);
    }

    /// <summary>
    /// Where the tile lies on the map, in map units, laid out as the world map lays out the
    /// kingdom in view (see ConvertTileKXYToWorldPosition).
    /// </summary>
    public override UnityEngine.Vector3 ConvertWorldCoordinateToPixelPosition(WorldCoordinate location)
    {
        return PVPSystem.Instance.Map.TilePosition(ConvertWorldCoordinateToKXY(location));
    }

    public override UnityEngine.Vector3 ConvertWorldCoordinateToWorldPosition(WorldCoordinate location)
    {
        return ConvertTileKXYToWorldPosition(ConvertWorldCoordinateToKXY(location));
    }

    /// <summary>
    /// The tile nearest to a point of the map (in map units), as a place of the whole world map;
    /// the map shows the kingdom it was last sent to (GotoLocation), at first the player's.
    /// </summary>
    public override WorldCoordinate ConvertPixelPositionToWorldCoordinate(UnityEngine.Vector3 position)
    {
        PVPMap map = PVPSystem.Instance.Map;
        int y = UnityEngine.Mathf.RoundToInt(-position.y / (map.tileHeight * 0.5f));
        int x = UnityEngine.Mathf.RoundToInt(position.x / map.tileWidth - ((y & 1) == 1 ? 0.5f : 0f));
        long shown = map.CurrentLocation.K > 0 ? map.CurrentLocation.K : PlayerData.inst.userData.current_world_id;
        WorldCoordinate kingdom = HelixArrayCalaculater.GetCoordinate((int)shown);
        return new WorldCoordinate(kingdom.X * MiniMapCamera.KINGDOM_WIDTH + x, kingdom.Y * MiniMapCamera.KINGDOM_HEIGHT + y);
    }

    public override WorldCoordinate ConvertWorldPositionToWorldCoordinate(UnityEngine.Vector3 position)
    {
        PVPMap map = PVPSystem.Instance.Map;
        return ConvertPixelPositionToWorldCoordinate(map.transform.InverseTransformPoint(position));
    }

    /// <summary>
    /// The place of the whole world map of a tile: the inverse of ConvertWorldCoordinateToKXY.
    /// </summary>
    public override WorldCoordinate ConvertTileKXYToWorldCoordinate(Coordinate location)
    {
        WorldCoordinate kingdom = HelixArrayCalaculater.GetCoordinate((int)location.K);
        return new WorldCoordinate(kingdom.X * MiniMapCamera.KINGDOM_WIDTH + (int)location.X,
            kingdom.Y * MiniMapCamera.KINGDOM_HEIGHT + (int)location.Y);
    }

    private static int FloorDiv(int value, int divisor)
    {
        int quotient = value / divisor;
        return (value % divisor != 0 && value < 0) ? quotient - 1 : quotient;
    }

    /// <summary>
    /// The id of the kingdom at place (x, y) of the kingdom spiral: the inverse of
    /// HelixArrayCalaculater.GetCoordinate.
    /// </summary>
    private static int GetKingdomId(int x, int y)
    {
        int ring = System.Math.Max(System.Math.Abs(x), System.Math.Abs(y));
        if (ring == 0)
            return 1;
        int step;
        if (x == ring && y > -ring)
            step = y + ring - 1;
        else if (y == ring && x < ring)
            step = 2 * ring + (ring - 1 - x);
        else if (x == -ring && y < ring)
            step = 4 * ring + (ring - 1 - y);
        else
            step = 6 * ring + (x + ring - 1);
        return (2 * ring - 1) * (2 * ring - 1) + step + 1;
    }

    /// <summary>
    /// Stores the tile, replacing what was known about its location; the tile's view on the map
    /// follows it.
    /// </summary>
    public void SetTile(TileData tile)
    {
        TileData old = GetReferenceAt(tile.Location);
        _tiles[tile.Location] = tile;
        PVPSystem.Instance.Map.UpdateTileView(old, tile);
    }

    /// <summary>
    /// Drops the loaded tiles that match, and their views.
    /// </summary>
    private void UnloadTiles(Predicate<TileData> match)
    {
        List<TileData> gone = new List<TileData>();
        foreach (TileData tile in _tiles.Values)
        {
            if (match(tile))
                gone.Add(tile);
        }
        for (int i = 0; i < gone.Count; i++)
        {
            _tiles.Remove(gone[i].Location);
            PVPSystem.Instance.Map.UpdateTileView(gone[i], null);
        }
    }

    /// <summary>
    /// The loaded tile at location; null when the map has not loaded it.
    /// </summary>
    public override TileData GetReferenceAt(Coordinate location)
    {
        TileData tile;
        _tiles.TryGetValue(location, out tile);
        return tile;
    }

    /// <summary>
    /// Loads the block that holds location and the eight blocks around it, as the server has them
    /// now: their tiles go to SetTile, and the marches and cities there come in the reply's data,
    /// which reaches the tables before this; other players' marches and the tiles outside these
    /// blocks are dropped. The block events fire around the load; callback(ret, payload) follows.
    /// "Map:loadBlock" ({k, x, y} of the block's top left tile; payload {tiles}) is our own
    /// reading: the client names no call for it.
    /// </summary>
    public void RefreshBlock(Coordinate location, Action<bool, object> callback)
    {
        NotifyRequestKingdomBlock();
        long left = location.X / BLOCK_SIZE * BLOCK_SIZE;
        long top = location.Y / BLOCK_SIZE * BLOCK_SIZE;
        RequestManager.inst.SendLoader("Map:loadBlock", Utils.Hash("k", location.K, "x", left, "y", top), (ret, data) =>
        {
            if (ret)
            {
                DB.DBManager.inst.DB_March.ClearThirdPartMarch(left, top);
                Hashtable payload = data as Hashtable;
                ArrayList tiles = payload != null ? payload["tiles"] as ArrayList : null;
                for (int i = 0; tiles != null && i < tiles.Count; i++)
                {
                    TileData tile = DecodeTile(tiles[i] as Hashtable);
                    if (tile != null)
                        SetTile(tile);
                }
                UnloadTiles(tile => tile.Location.K != location.K
                    || tile.Location.X < left - BLOCK_SIZE || tile.Location.X >= left + 2 * BLOCK_SIZE
                    || tile.Location.Y < top - BLOCK_SIZE || tile.Location.Y >= top + 2 * BLOCK_SIZE);
                int views = 0;
                foreach (TileData tile in _tiles.Values)
                {
                    if (tile.TileView != null)
                        views++;
                }
                UnityEngine.Debug.Log(string.Format("PVPMapData: blocks around K:{0} X:{1} Y:{2} loaded, {3} tiles, {4} tile views placed", location.K, left, top, _tiles.Count, views));
                global::MapData.NotifyBlockData();
                NotifyEnterKingdomBlock();
            }
            if (callback != null)
                callback(ret, data);
        }, true, false);
    }

    /// <summary>
    /// A tile row of a block: k, x, y, type (a TileType name), uid, alliance_id,
    /// building_alliance_id, march_id, resource_id and value; null for a row of no known type.
    /// </summary>
    private static TileData DecodeTile(Hashtable row)
    {
        if (row == null || row["type"] == null || !Enum.IsDefined(typeof(TileType), row["type"].ToString()))
            return null;
        TileData tile = new TileData();
        tile.TileType = (TileType)Enum.Parse(typeof(TileType), row["type"].ToString());
        DB.DatabaseTools.UpdateData(row, "k", ref tile.Location.K);
        DB.DatabaseTools.UpdateData(row, "x", ref tile.Location.X);
        DB.DatabaseTools.UpdateData(row, "y", ref tile.Location.Y);
        DB.DatabaseTools.UpdateData(row, "uid", ref tile.OwnerID);
        DB.DatabaseTools.UpdateData(row, "alliance_id", ref tile.AllianceID);
        DB.DatabaseTools.UpdateData(row, "building_alliance_id", ref tile.BuildingAllianceID);
        DB.DatabaseTools.UpdateData(row, "march_id", ref tile.MarchID);
        DB.DatabaseTools.UpdateData(row, "resource_id", ref tile.ResourceId);
        DB.DatabaseTools.UpdateData(row, "value", ref tile.Value);
        if (tile.OwnerID != 0)
            tile.UserData = DB.DBManager.inst.DB_User.Get(tile.OwnerID);
        tile.Position = PVPSystem.Instance.Map.TilePosition(tile.Location);
        return tile;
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

    /// <summary>
    /// The closest loaded free ground tile (Terrain) in the kingdom of location, where a city can
    /// be placed; location itself only when includeLocation. Null when there is none.
    /// </summary>
    public TileData GetNearEmptyTileForCity(Coordinate location, bool includeLocation)
    {
        return GetNearest(location, tile =>
            tile.TileType == TileType.Terrain && (includeLocation || !tile.Location.Equals(location)));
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
