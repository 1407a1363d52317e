using System;
using UnityEngine;

/// <summary>
/// The world map data as the map markers use it: the coordinate conversions and the tiles of the
/// map loaded now (PVPMapData.MapData), and the notice that new tile data has come in.
/// </summary>
public static class MapData
{
	/// <summary>Raised whenever the map receives tile data of a block.</summary>
	public static event Action OnEnterKingdomBlock;

	public static void NotifyBlockData()
	{
		if (OnEnterKingdomBlock != null)
			OnEnterKingdomBlock();
	}

	public static Coordinate ConvertWorldCoordinateToKXY(WorldCoordinate location)
	{
		return PVPMapData.MapData.ConvertWorldCoordinateToKXY(location);
	}

	public static Vector3 ConvertWorldCoordinateToPixelPosition(WorldCoordinate location)
	{
		return PVPMapData.MapData.ConvertWorldCoordinateToPixelPosition(location);
	}

	public static Vector3 ConvertWorldCoordinateToWorldPosition(WorldCoordinate location)
	{
		return PVPMapData.MapData.ConvertWorldCoordinateToWorldPosition(location);
	}

	public static WorldCoordinate ConvertWorldPositionToWorldCoordinate(Vector3 position)
	{
		return PVPMapData.MapData.ConvertWorldPositionToWorldCoordinate(position);
	}

	public static WorldCoordinate ConvertPixelPositionToWorldCoordinate(Vector3 position)
	{
		return PVPMapData.MapData.ConvertPixelPositionToWorldCoordinate(position);
	}

	public static Vector3 ConvertTileKXYToWorldPosition(Coordinate location)
	{
		return PVPMapData.MapData.ConvertTileKXYToWorldPosition(location);
	}

	/// <summary>The loaded tile at (x, y) of kingdom k; null when the map has not loaded it.</summary>
	public static TileData GetReferenceAt(long k, long x, long y)
	{
		return PVPMapData.MapData.GetReferenceAt(new Coordinate(k, x, y));
	}
}
