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
    /// <summary>
    /// The march camped, gathering or stationed on the tile; 0 when none is.
    /// </summary>
    public long MarchID;
    /// <summary>
    /// The player who owns what stands on the tile; 0 when nobody does.
    /// </summary>
    public long OwnerID;
    /// <summary>
    /// The config id of the resource or object on the tile.
    /// </summary>
    public int ResourceId;
    /// <summary>
    /// What is left on the tile (resource amount, visits...).
    /// </summary>
    public long Value;
    /// <summary>
    /// The mega-defense left on an alliance war building.
    /// </summary>
    public long AcSuperDefend;

    public DB.AllianceFortressData FortressData
    {
        get { return DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(Location); }
    }

    public DB.AllianceWareHouseData WareHouseData
    {
        get { return DB.DBManager.inst.DB_AllianceWarehouse.GetDataByCoordinate(Location); }
    }

    public DB.AllianceSuperMineData SuperMineData
    {
        get { return DB.DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(Location); }
    }

    public DB.AlliancePortalData PortalData
    {
        get { return DB.DBManager.inst.DB_AlliancePortal.GetDataByCoordinate(Location); }
    }

    public DB.AllianceHospitalData HospitalData
    {
        get { return DB.DBManager.inst.DB_AllianceHospital.GetDataByCoordinate(Location); }
    }

    public DB.AllianceTempleData TempleData
    {
        get { return DB.DBManager.inst.DB_AllianceTemple.GetDataByCoordinate(Location); }
    }

    public DB.AllianceValhallaData ValhallaData
    {
        get { return DB.DBManager.inst.DB_AllianceValhalla.GetDataByCoordinate(Location); }
    }

    /// <summary>
    /// The kingdom boss standing on the tile, or null.
    /// </summary>
    public DB.KingdomBossData KingdomBossData
    {
        get { return DB.DBManager.inst.DB_KingdomBoss.GetDataByCoordinate(Location); }
    }

    /// <summary>
    /// Whether the spell being aimed can be cast on the tile; None while no spell is aimed.
    /// </summary>
    public enum SpellAbleState
    {
        SpellAbleNone,
        SpellAbleTrue,
        SpellAbleFalse
    }

    public SpellAbleState CurrentSpellAbleState;
}
