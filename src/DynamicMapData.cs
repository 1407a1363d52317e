using UnityEngine;

/// <summary>
/// A map whose tiles are loaded block by block as the view moves (the world map, PVPMapData): the
/// conversions between tile places, map units and scene positions, and the loaded tiles.
/// </summary>
public abstract class DynamicMapData
{
    /// <summary>
    /// Raised when the map asks for the tiles of a block, and when tiles of a block have come in.
    /// </summary>
    public event System.Action OnRequestKingdomBlock;
    public event System.Action OnEnterKingdomBlock;

    protected void NotifyRequestKingdomBlock()
    {
        if (OnRequestKingdomBlock != null)
            OnRequestKingdomBlock();
    }

    protected void NotifyEnterKingdomBlock()
    {
        if (OnEnterKingdomBlock != null)
            OnEnterKingdomBlock();
    }

    public abstract WorldCoordinate ConvertTileKXYToWorldCoordinate(Coordinate location);

    public abstract Coordinate ConvertWorldCoordinateToKXY(WorldCoordinate location);

    public abstract Vector3 ConvertWorldCoordinateToPixelPosition(WorldCoordinate location);

    public abstract Vector3 ConvertWorldCoordinateToWorldPosition(WorldCoordinate location);

    public abstract WorldCoordinate ConvertPixelPositionToWorldCoordinate(Vector3 position);

    public Vector3 ConvertTileKXYToWorldPosition(Coordinate location)
    {
        return ConvertWorldCoordinateToWorldPosition(ConvertTileKXYToWorldCoordinate(location));
    }

    public abstract WorldCoordinate ConvertWorldPositionToWorldCoordinate(Vector3 position);

    /// <summary>
    /// The loaded tile at location; null when the map has not loaded it.
    /// </summary>
    public abstract TileData GetReferenceAt(Coordinate location);

    public TileData GetTileAt(Coordinate location)
    {
        return GetReferenceAt(location);
    }

    /// <summary>
    /// The view of the loaded tile at location; null when the tile is not loaded or not shown.
    /// </summary>
    public PVPTile GetPVPTile(Coordinate location)
    {
        TileData tile = GetReferenceAt(location);
        return tile != null ? tile.TileView : null;
    }
}
