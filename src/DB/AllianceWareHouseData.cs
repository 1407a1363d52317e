/*
 * Gives the alliance warehouse row and its table members named for warehouses: the row's ids read
 * the fields it inherits from AllianceBuildingData, and each lookup of the table forwards
 * unchanged to the matching inherited lookup of AllianceBuildingDB.
 */
using System;

namespace DB
{
    /// <summary>
    /// An alliance's warehouse on the map (table "alliance_warehouse").
    /// </summary>
    public class AllianceWareHouseData : AllianceBuildingData
    {
        public long WarehouseId
        {
            get { return buildingId; }
        }

        public long AllianceId
        {
            get { return allianceId; }
        }
    }

    public class AllianceWarehouseDB : AllianceBuildingDB<AllianceWareHouseData>
    {
        /// <summary>
        /// Adds no filter of its own, so which row counts as the player's is decided entirely by
        /// the inherited GetMyData.
        /// </summary>
        public AllianceWareHouseData GetMyWarehouseData()
        {
            return GetMyData();
        }

        public AllianceWareHouseData GetMyWarehouseDataByBuildingConfigId(long configId)
        {
            return GetMyDataByBuildingConfigId(configId);
        }

        public AllianceWareHouseData GetWarehouseDataByCoordinate(Coordinate location)
        {
            return GetDataByCoordinate(location);
        }
    }
}
