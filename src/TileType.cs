    /// <summary>
    /// Map tile kinds, numbered implicitly from None at 0. Count comes last at 29, which equals the
    /// number of kinds before it, so a kind added after Count would break that equality.
    /// </summary>
    public enum TileType
    {
        None,
        StaticTerrain,
        Terrain,
        City,
        Camp,
        Resource1,
        Resource2,
        Resource3,
        Resource4,
        Encounter,
        Wonder,
        WonderTower,
        Water,
        Mountain,
        WonderTree,
        GveCamp,
        AllianceFortress,
        EventVisitNPC,
        EventAllianceBoss,
        AllianceWarehouse,
        AllianceSuperMine,
        AlliancePortal,
        AllianceHospital,
        AllianceTemple,
        WorldBoss,
        Digsite,
        PitMine,
        KingdomBoss,
        AllianceValhalla,
        Count
    }
