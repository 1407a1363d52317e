/*
 * Starts the teleports that are not picked on the map: an invitation (to the alliance leader's
 * city), the alliance fortress teleport, and the way back from the alliance war. It remembers the
 * teleport mode of the highlight currently shown on the map.
 */
using System;
using System.Collections.Generic;
using DB;

public class TeleportManager
{
	private static TeleportManager _instance;

	public static TeleportManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new TeleportManager();
			return _instance;
		}
	}

	private TeleportMode _mode;
	private Coordinate _target;

	public TeleportMode Mode
	{
		get { return _mode; }
	}

	/// <summary>
	/// Where the last invitation or fortress teleport was aimed.
	/// </summary>
	public Coordinate Target
	{
		get { return _target; }
	}

	public void SetTeleportMode(TeleportMode mode)
	{
		_mode = mode;
	}

	/// <summary>
	/// Aims at the alliance leader's city, whose data the caller has just loaded; without an
	/// alliance the player's own city is the target.
	/// </summary>
	public void OnInviteTeleport(TeleportMode mode)
	{
		Coordinate target = PlayerData.inst.playerCityData.cityLocation;
		AllianceData allianceData = PlayerData.inst.allianceData;
		if (allianceData != null)
		{
			CityData leaderCity = DBManager.inst.DB_City.GetByUid(allianceData.creatorId);
			if (leaderCity != null)
				target = leaderCity.cityLocation;
		}
		StartTeleport(target, mode);
	}

	/// <summary>
	/// The caller has checked that the alliance owns a finished fortress.
	/// </summary>
	public void OnFortressTeleport(TeleportMode mode)
	{
		List<AllianceFortressData> buildings = DBManager.inst.DB_AllianceFortress.GetByAllianceId(PlayerData.inst.allianceId);
		AllianceFortressData fortress = buildings.Find(b =>
		{
			AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(b.ConfigId);
			return info != null && info.id == "alliance_fortress";
		});
		if (fortress != null)
			StartTeleport(fortress.Location, mode);
	}

	/// <summary>
	/// Sends the request that takes the player from the alliance war back to the home kingdom.
	/// </summary>
	public void AllianceWarTeleport(Action<bool, object> callback)
	{
		AllianceWarPayload.Instance.Back(callback);
	}

	/// <summary>
	/// Shows the world map (leaving the city for it), loads the target's block and puts the map in
	/// teleport mode on a free tile next to the target, as the alliance war's teleport does; the
	/// highlight sends the teleport once the player confirms there.
	/// </summary>
	private void StartTeleport(Coordinate target, TeleportMode mode)
	{
		_target = target;
		_mode = mode;
		if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode)
			EnterTeleportMode(target, mode);
		else
			CitadelSystem.inst.OnLoadWorldMap(() => EnterTeleportMode(target, mode));
	}

	private void EnterTeleportMode(Coordinate target, TeleportMode mode)
	{
		PVPSystem.Instance.Map.GotoLocation(target);
		Utils.RefreshBlock(target, (ret, data) =>
		{
			TileData freeTile = ret ? PVPMapData.MapData.GetNearEmptyTileForCity(target, false) : null;
			if (freeTile != null)
				PVPSystem.Instance.Map.EnterTeleportMode(freeTile.Location, mode);
		});
	}
}
