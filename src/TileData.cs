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
    /// The kingdom's wonder when the tile holds it, else null.
    /// </summary>
    public DB.WonderData WonderData
    {
        get { return TileType == TileType.Wonder ? DB.DBManager.inst.DB_Wonder.Get(Location.K) : null; }
    }

    /// <summary>
    /// The wonder tower on the tile (ResourceId is its tower id), else null.
    /// </summary>
    public DB.WonderTowerData WonderTowerData
    {
        get { return TileType == TileType.WonderTower ? DB.DBManager.inst.DB_WonderTower.Get(Location.K, ResourceId) : null; }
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

    /// <summary>
    /// The alliance magic records (DB_AllianceMagic ids) of the spells cast on or charging at the
    /// tile.
    /// </summary>
    public System.Collections.Generic.List<long> MagicIds = new System.Collections.Generic.List<long>();

    /// <summary>
    /// The marches attacking the tile now.
    /// </summary>
    public System.Collections.Generic.List<long> Attackers = new System.Collections.Generic.List<long>();

    /// <summary>
    /// The player's last scout of the tile (its report mail); null when the tile was not scouted.
    /// </summary>
    public ScoutCacheData ScoutData;

    /// <summary>
    /// The zone border of the alliance fortress on the tile; null when it has none.
    /// </summary>
    public DB.ZoneBorderData ZoneBorder;

    /// <summary>
    /// Redraws the tile's view when it is on screen.
    /// </summary>
    public void UpdateUI()
    {
        if (TileView != null)
            TileView.UpdateUI();
    }

    /// <summary>
    /// Takes the fortress's zone border; the view draws the border mesh from it when it is on
    /// screen (message OnZoneBorderUpdate).
    /// </summary>
    public void BuildZoneBorderMesh(DB.ZoneBorderData borderData)
    {
        ZoneBorder = borderData;
        if (TileView != null)
            TileView.BroadcastMessage("OnZoneBorderUpdate", borderData, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The fortress on the tile is gone: its border and alliance go with it and the view redraws.
    /// </summary>
    public void OnDestroyFortress()
    {
        ZoneBorder = null;
        BuildingAllianceID = 0;
        if (TileView != null)
            TileView.BroadcastMessage("OnZoneBorderUpdate", null, SendMessageOptions.DontRequireReceiver);
        UpdateUI();
    }

    /// <summary>
    /// Records the march as attacking the tile and tells the monster shown on it, if any.
    /// </summary>
    public void AddAttacker(long marchId)
    {
        if (!Attackers.Contains(marchId))
            Attackers.Add(marchId);
        if (TileView != null)
        {
            foreach (MonsterAnimEvent animEvent in TileView.GetComponentsInChildren<MonsterAnimEvent>(true))
                animEvent.AddAttacker(marchId);
        }
    }

    public void RemoveAttacker(long marchId)
    {
        Attackers.Remove(marchId);
        if (TileView != null)
        {
            foreach (MonsterAnimEvent animEvent in TileView.GetComponentsInChildren<MonsterAnimEvent>(true))
                animEvent.RemoveAttacker(marchId);
        }
    }
}
