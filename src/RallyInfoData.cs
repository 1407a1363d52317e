using System.Collections.Generic;
using DB;

/// <summary>
/// What the rally dialogs show of one rally (DataID = its rally id): the marches in it, its free
/// slots and troop space, its leader, how far its gathering has come and where a joining or
/// reinforcing march goes. IsDefense is the view of the side the rally attacks, which reinforces
/// the target instead of joining. Reset reads the rally again after it changed.
/// </summary>
public class RallyInfoData
{
    public enum RallyDataType
    {
        PVP,
        GVE,
        RAB,
        Knight
    }

    public enum RallyDataSubType
    {
        Normal,
        SuperPVP
    }

    private List<MarchData> _marchList;

    public RallyInfoData(long rallyId, bool isDefense)
    {
        DataID = rallyId;
        IsDefense = isDefense;
    }

    public long DataID { get; private set; }

    public bool IsDefense { get; private set; }

    protected RallyData Rally
    {
        get { return DBManager.inst.DB_Rally.Get(DataID); }
    }

    public virtual RallyDataType Type
    {
        get
        {
            RallyData rally = Rally;
            if (rally == null || rally.type == RallyData.RallyType.TYPE_RALLY_PVP)
                return RallyDataType.PVP;
            return rally.type == RallyData.RallyType.TYPE_RALLY_GVE ? RallyDataType.GVE : RallyDataType.RAB;
        }
    }

    public RallyDataSubType SubType
    {
        get { return Rally != null && Rally.IsSuperRally() ? RallyDataSubType.SuperPVP : RallyDataSubType.Normal; }
    }

    public bool IsAcRally
    {
        get { return Rally != null && Rally.IsAcRally; }
    }

    /// <summary>
    /// The marches of the rally, or, seen from the defense, those reinforcing its target.
    /// </summary>
    public List<MarchData> MarchList
    {
        get
        {
            if (_marchList == null)
                _marchList = LoadMarchList();
            return _marchList;
        }
    }

    private List<MarchData> LoadMarchList()
    {
        RallyData rally = Rally;
        if (rally == null)
            return new List<MarchData>();
        if (IsDefense)
            return DBManager.inst.DB_March.GetReinforceByUid(rally.targetUid);
        List<MarchData> marches = new List<MarchData>();
        for (int i = 0; i < rally.marches.Count; i++)
        {
            MarchData march = DBManager.inst.DB_March.Get(rally.marches[i]);
            if (march != null)
                marches.Add(march);
        }
        return marches;
    }

    /// <summary>
    /// Slots still open for a march to join.
    /// </summary>
    public long EmptySlot
    {
        get { return Rally == null ? 0 : System.Math.Max(0, Rally.maxSlot - MarchList.Count); }
    }

    /// <summary>
    /// Troops the rally can still take.
    /// </summary>
    public long RemainCount
    {
        get { return Rally == null ? 0 : System.Math.Max(0, Rally.maxTroops - Rally.troopsCount); }
    }

    public int DesTroopCount
    {
        get { return (int)RemainCount; }
    }

    public bool IsMyRally
    {
        get { return Rally != null && Rally.ownerUid == PlayerData.inst.uid; }
    }

    public bool IsJoined
    {
        get
        {
            long uid = PlayerData.inst.uid;
            List<MarchData> marches = MarchList;
            for (int i = 0; i < marches.Count; i++)
            {
                if (marches[i].ownerUid == uid)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A march of the player's alliance may join while the rally gathers and has room.
    /// </summary>
    public bool CanJoin
    {
        get
        {
            RallyData rally = Rally;
            return rally != null && !IsDefense && !IsCallBack && EmptySlot > 0 && RemainCount > 0
                && rally.ownerAllianceId == PlayerData.inst.allianceId;
        }
    }

    /// <summary>
    /// True once the gathering is over and the rally set out: it can be called back, no longer
    /// disbanded.
    /// </summary>
    public bool IsCallBack
    {
        get { return Rally != null && NetServerTime.inst.ServerTimestamp >= Rally.waitEndTime; }
    }

    public string JoinNum
    {
        get
        {
            if (IsDefense || Rally == null)
                return MarchList.Count.ToString();
            return MarchList.Count + "/" + Rally.maxSlot;
        }
    }

    public string TroopsInfo
    {
        get
        {
            if (Rally == null)
                return "0";
            return Utils.FormatThousands(Rally.troopsCount.ToString()) + "/" + Utils.FormatThousands(Rally.maxTroops.ToString());
        }
    }

    public string LeaderName
    {
        get
        {
            UserData leader = Rally == null ? null : DBManager.inst.DB_User.Get(Rally.ownerUid);
            return leader == null ? string.Empty : leader.userName;
        }
    }

    /// <summary>
    /// How far the gathering has come, 0 to 1.
    /// </summary>
    public float ProgressValue
    {
        get
        {
            RallyData rally = Rally;
            if (rally == null || rally.waitEndTime <= rally.startTime)
                return 1f;
            float value = (float)(NetServerTime.inst.ServerTimestamp - rally.startTime) / (rally.waitEndTime - rally.startTime);
            return value < 0f ? 0f : (value > 1f ? 1f : value);
        }
    }

    /// <summary>
    /// The time left until the rally sets out.
    /// </summary>
    public string ProgressContent
    {
        get
        {
            long left = Rally == null ? 0 : Rally.waitEndTime - NetServerTime.inst.ServerTimestamp;
            return Utils.FormatTime(left < 0 ? 0 : left);
        }
    }

    /// <summary>
    /// The kind of march that joins the rally, or from the defense reinforces its target: a
    /// wonder, a fortress or a city.
    /// </summary>
    public MarchAllocDlg.MarchType ReinforceMarchType
    {
        get
        {
            RallyData rally = Rally;
            if (IsDefense && rally != null)
            {
                if (rally.IsWonderRally())
                    return MarchAllocDlg.MarchType.wonderReinforce;
                if (rally.fortressId != 0)
                    return MarchAllocDlg.MarchType.fortressReinforce;
            }
            return MarchAllocDlg.MarchType.reinforce;
        }
    }

    public long TargetID
    {
        get { return Rally == null ? 0 : Rally.targetUid; }
    }

    public long TargetCityID
    {
        get { return Rally == null ? 0 : Rally.targetCityId; }
    }

    /// <summary>
    /// Where a joining march goes (the leader's city) or, from the defense, a reinforcing one
    /// (the rally's target).
    /// </summary>
    public Coordinate ReinforceLocation
    {
        get
        {
            RallyData rally = Rally;
            if (rally == null)
                return new Coordinate();
            if (IsDefense)
                return rally.location;
            CityData city = DBManager.inst.DB_City.GetByUid(rally.ownerUid);
            return city == null ? rally.location : city.cityLocation;
        }
    }

    /// <summary>
    /// Drops what was read of the rally so it is read again.
    /// </summary>
    public void Reset()
    {
        _marchList = null;
    }

    /// <summary>
    /// Reads the rally again, and its marches with it.
    /// </summary>
    public void Refresh()
    {
        Reset();
    }
}
