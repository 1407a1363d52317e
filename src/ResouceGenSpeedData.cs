using System;
using DB;

/// <summary>
/// How a resource building fills its storage: what its level produces per hour and stores, and
/// when it was last collected (its city map row).
/// </summary>
public class ResouceGenSpeedData
{
    private double _generateInHour;
    private double _storage;
    private long _collectTime;

    public void SetData(CityManager.BuildingItem building)
    {
        BuildingInfo info = ConfigManager.inst.DB_Building.GetData(building.mType, building.mLevel);
        _generateInHour = info != null ? info.GenerateInHour : 0;
        _storage = info != null ? info.Storage : 0;
        CityMapData row = DBManager.inst.DB_CityMap.Get(building.mID);
        _collectTime = row != null ? row.collectTime : NetServerTime.inst.ServerTimestamp;
    }

    /// <summary>
    /// Seconds until the storage is full: 0 once it is, float.MaxValue for a building that
    /// produces nothing.
    /// </summary>
    public float GetFullLeftTime()
    {
        if (_generateInHour <= 0)
            return float.MaxValue;
        double perSecond = _generateInHour / 3600.0;
        double stored = (NetServerTime.inst.ServerTimestamp - _collectTime) * perSecond;
        return (float)Math.Max(0, (_storage - stored) / perSecond);
    }
}
