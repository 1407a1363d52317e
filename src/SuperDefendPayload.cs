using System.Collections;
using DB;
using UI;

/// <summary>
/// The paid super defense ("mega defense") of the alliance fortress shown in the fortress dialogs:
/// its leader march and owner, its end time, and the requests that start it, hand it to another
/// leader or lengthen it. The server pushes changes on "super_defend"; every change calls
/// OnRefreshHandler.
/// </summary>
public partial class SuperDefendPayload
{
    private static SuperDefendPayload _instance;

    public static SuperDefendPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SuperDefendPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set when a mega rally was recalled.
    /// </summary>
    public bool IsSuperRally;

    /// <summary>
    /// Called whenever the super defense data changes; the slot container sets and clears it.
    /// </summary>
    public System.Action OnRefreshHandler;

    private AllianceFortressData _fortressData;
    private TileData _tileData;
    private long _ownerId;
    private long _leaderMarchId;
    private int _endTime;

    private SuperDefendPayload()
    {
        MessageHub.inst.GetPortByAction("super_defend").AddEvent(OnSuperDefendPush);
    }

    /// <summary>
    /// The uid of the player whose march leads the defense; 0 when none is active.
    /// </summary>
    public long OwnerId
    {
        get { return _ownerId; }
    }

    /// <summary>
    /// Seconds the defense still runs; 0 when none is active.
    /// </summary>
    public int LeftTime
    {
        get
        {
            int left = _endTime - NetServerTime.inst.ServerTimestamp;
            return left > 0 ? left : 0;
        }
    }

    public bool IsLeader(long marchId)
    {
        return _leaderMarchId != 0 && _leaderMarchId == marchId;
    }

    /// <summary>
    /// A march of the defense's owner.
    /// </summary>
    public bool IsSuperDefendMarch(long marchId)
    {
        if (_ownerId == 0)
            return false;
        MarchData march = DBManager.inst.DB_March.Get(marchId);
        return march != null && march.ownerUid == _ownerId;
    }

    /// <summary>
    /// Shows the super defense of that fortress: the old one's state is dropped and the current one
    /// is loaded.
    /// </summary>
    public void SetData(AllianceFortressData fortressData, TileData tileData)
    {
        if (_fortressData == null || fortressData == null || _fortressData.fortressId != fortressData.fortressId)
        {
            _ownerId = 0;
            _leaderMarchId = 0;
            _endTime = 0;
        }
        _fortressData = fortressData;
        _tileData = tileData;
        if (_fortressData == null)
            return;
        MessageHub.inst.GetPortByAction("PVP:loadSuperDefend").SendRequest(FortressParam(), OnResponse, false);
    }

    /// <summary>
    /// Asks for the gold and starts the defense with the player's march as leader.
    /// </summary>
    public void StartDefense()
    {
        ConfirmPaid("super_defend_start_gold", "PVP:startSuperDefend", false);
    }

    /// <summary>
    /// Makes the player's march the leader of the running defense.
    /// </summary>
    public void ReplaceDefenseLeader()
    {
        ConfirmPaid("super_defend_replace_leader_gold", "PVP:replaceSuperDefendLeader", true);
    }

    public void IncreaseDefenseTime()
    {
        ConfirmPaid("super_defend_add_time_gold", "PVP:addSuperDefendTime", true);
    }

    /// <summary>
    /// Asks for the gold (game config costKey) in the super defense popup, then sends action.
    /// Written in SuperDefendPayload.Popup.cs.
    /// </summary>
    partial void ConfirmPaid(string costKey, string action, bool showTime);

    private Hashtable FortressParam()
    {
        return Utils.Hash("fortress_id", _fortressData.fortressId, "k", _tileData.Location.K, "x", _tileData.Location.X, "y", _tileData.Location.Y);
    }

    private void OnResponse(bool ret, object data)
    {
        if (ret)
            Apply(data as Hashtable);
    }

    private void OnSuperDefendPush(object data)
    {
        Apply(data as Hashtable);
    }

    /// <summary>
    /// Row keys: fortress_id, uid (the owner), march_id (the leader march), end_time.
    /// </summary>
    private void Apply(Hashtable data)
    {
        if (data == null)
            return;
        long fortressId = 0;
        DatabaseTools.UpdateData(data, "fortress_id", ref fortressId);
        if (_fortressData == null || (fortressId != 0 && fortressId != _fortressData.fortressId))
            return;
        DatabaseTools.UpdateData(data, "uid", ref _ownerId);
        DatabaseTools.UpdateData(data, "march_id", ref _leaderMarchId);
        DatabaseTools.UpdateData(data, "end_time", ref _endTime);
        if (_tileData != null)
            _tileData.AcSuperDefend = LeftTime > 0 ? _endTime : 0;
        if (OnRefreshHandler != null)
            OnRefreshHandler();
    }
}
