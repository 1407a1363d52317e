using System.Collections;

/// <summary>
/// A package the store offers the player: an entry of Player:getIapPackage's "content", joined
/// with its package and group rows and its default price. A package whose rows or price are not
/// in the config has no priceInfo and is not offered.
/// </summary>
public class IAPStorePackage
{
    public struct Params
    {
        public const string ID = "id";
        public const string PACKAGE_ID = "package_id";
        public const string GROUP_ID = "group_id";
        public const string PAYMENT_LEVEL = "payment_level";
        public const string LEFT_COUNT = "left_count";
        public const string START_TIME = "start_time";
        public const string END_TIME = "end_time";
        public const string PRIORITY = "priority";
    }

    public string id = string.Empty;
    public IAPPackageInfo package;
    public IAPPackageGroupInfo group;
    public ConfigIAPFakePriceInfo priceInfo;
    /// <summary>
    /// The group id the server gave for the package.
    /// </summary>
    public string group_id = string.Empty;
    /// <summary>
    /// The spending level the package is meant for.
    /// </summary>
    public long paymentLevel;

    private long _leftPurchaseCount;
    private long _startTime;
    private long _endTime;
    private long _priority;

    /// <summary>
    /// How many more times the player may buy it.
    /// </summary>
    public int LeftPurchaseCount
    {
        get { return (int)_leftPurchaseCount; }
    }

    /// <summary>
    /// Buyable while purchases are left and its sale (if it has an end) has not ended.
    /// </summary>
    public bool CanPurchase
    {
        get { return _leftPurchaseCount > 0 && (_endTime == 0 || NetServerTime.inst.ServerTimestamp < _endTime); }
    }

    /// <summary>
    /// When the package's sale starts and ends, in server seconds (0: not given).
    /// </summary>
    public long startTime
    {
        get { return _startTime; }
    }

    public long endTime
    {
        get { return _endTime; }
    }

    /// <summary>
    /// Seconds until the sale ends; 0 once it ended or when it has no end.
    /// </summary>
    public long LeftTime
    {
        get { return _endTime > NetServerTime.inst.ServerTimestamp ? _endTime - NetServerTime.inst.ServerTimestamp : 0; }
    }

    /// <summary>
    /// The server's recommendation priority for the package among packages of its group type; 0
    /// for another type.
    /// </summary>
    public long CalculatePriority(int groupType)
    {
        return group != null && group.type == groupType ? _priority : 0;
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        string packageId = null;
        string groupId = null;
        DB.DatabaseTools.UpdateData(data, Params.ID, ref id);
        DB.DatabaseTools.UpdateData(data, Params.PACKAGE_ID, ref packageId);
        DB.DatabaseTools.UpdateData(data, Params.GROUP_ID, ref groupId);
        DB.DatabaseTools.UpdateData(data, Params.PAYMENT_LEVEL, ref paymentLevel);
        DB.DatabaseTools.UpdateData(data, Params.LEFT_COUNT, ref _leftPurchaseCount);
        DB.DatabaseTools.UpdateData(data, Params.START_TIME, ref _startTime);
        DB.DatabaseTools.UpdateData(data, Params.END_TIME, ref _endTime);
        DB.DatabaseTools.UpdateData(data, Params.PRIORITY, ref _priority);

        package = ConfigManager.inst.DB_IAPPackage.Get(packageId);
        group = ConfigManager.inst.DB_IAPPackageGroup.Get(groupId);
        group_id = groupId;
        priceInfo = package != null && group != null ? ConfigManager.inst.DB_IAPPrice.Get(package.pay_id) : null;
    }
}
