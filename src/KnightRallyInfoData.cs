using DB;

/// <summary>
/// A rally shown as a knight rally: its target is the alliance fortress or temple at the rally's
/// location (BuildData), else the targeted city.
/// </summary>
public class KnightRallyInfoData : RallyInfoData
{
    public KnightRallyInfoData(long rallyId, bool isDefense)
        : base(rallyId, isDefense)
    {
    }

    public override RallyDataType Type
    {
        get { return RallyDataType.Knight; }
    }

    /// <summary>
    /// The fortress or temple the rally goes to; null when it goes to neither.
    /// </summary>
    public RallyBuildingData BuildData
    {
        get
        {
            RallyData rally = Rally;
            if (rally == null)
                return null;
            AllianceFortressData fortress = rally.fortressId > 0
                ? DBManager.inst.DB_AllianceFortress.Get(rally.fortressId)
                : DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(rally.location);
            if (fortress != null)
                return new RallyBuildingData(RallyBuildingData.DataType.Fortress, fortress.fortressId, fortress.Location);
            AllianceTempleData temple = DBManager.inst.DB_AllianceTemple.GetDataByCoordinate(rally.location);
            if (temple != null)
                return new RallyBuildingData(RallyBuildingData.DataType.Temple, temple.buildingId, temple.Location);
            return null;
        }
    }
}
