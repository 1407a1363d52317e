using UnityEngine;

/// <summary>
/// What the world map knows about one tile: where it is, what stands on it, who owns it and the
/// view that shows it.
/// </summary>
public class TileData
{
    public Coordinate Location;
    public TileType TileType;
    /// <summary>
    /// The owner of a city, camp or gathering march on the tile; null on an unowned tile.
    /// </summary>
    public DB.UserData UserData;
    /// <summary>
    /// The alliance of the tile's owner.
    /// </summary>
    public long AllianceID;
    /// <summary>
    /// The alliance an alliance building on the tile belongs to.
    /// </summary>
    public long BuildingAllianceID;
    /// <summary>
    /// The tile's place on the map, local to the map's root.
    /// </summary>
    public Vector3 Position;
    /// <summary>
    /// Null while the tile is not on screen.
    /// </summary>
    public PVPTile TileView;
}
