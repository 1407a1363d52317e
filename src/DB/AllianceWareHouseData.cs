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
        public event Action<AllianceWareHouseData> onDataChanged;
        public event Action<AllianceWareHouseData> onDataCreate;
        public event Action<AllianceWareHouseData> onDataUpdate;
        public event Action<AllianceWareHouseData> onDataRemove;

        protected override void OnCreated(AllianceWareHouseData data)
        {
            if (onDataCreate != null)
                onDataCreate(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

        protected override void OnUpdated(AllianceWareHouseData data)
        {
            if (onDataUpdate != null)
                onDataUpdate(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

        protected override void OnRemoved(AllianceWareHouseData data)
        {
            if (onDataRemove != null)
                onDataRemove(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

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
