/// <summary>
/// The running activities the boot and the screens read: the alliance war round and the pit
/// activity. OnGameModeReady loads the activity state once the game mode is up.
/// </summary>
public partial class ActivityManager
{
	private static ActivityManager _intance;

	public static ActivityManager Intance
	{
		get
		{
			if (_intance == null)
			{
				_intance = new ActivityManager();
			}
			return _intance;
		}
	}

	public AllianceWarActivityData allianceWar = new AllianceWarActivityData();

	/// <summary>
	/// The pit event, as the pit's payload keeps it.
	/// </summary>
	public PitActivityData pitData
	{
		get { return PitExplorePayload.Instance.ActivityData; }
	}

	/// <summary>
	/// The fallen knight event; filled by LoadKnightActivityData, which raises onActivityDataUpdate.
	/// </summary>
	public KnightActivityData knightData = new KnightActivityData();
	public event System.Action onActivityDataUpdate;

	/// <summary>
	/// Raised when the running time-limit activity moves on to its next round, and when it ends.
	/// </summary>
	public event System.Action OnTimeLimitActivityStartNewRound;
	public event System.Action OnTimeLimitActivityFinish;

	/// <summary>
	/// Loads the activity state in the background; the loading state counts its reply.
	/// </summary>
	public void OnGameModeReady()
	{
		RequestManager.inst.SendLoader("activity:getIntegralActivityState", null, delegate (bool ret, object data)
		{
			OnTimeLimitActivityLoaded(ret, data);
			// An activity already running when the game starts has begun no new round.
			_timeLimitRunning = HadTimeLimitActivity();
		}, true, false);
		LoadKnightActivityData();
		LoadFestivalActivityData();
		LoadKingdomTaskData();
		LoadHubActivityData();
		StartWatchActivities();
	}

	/// <summary>
	/// Asks the server for the fallen knight event's state (action named like the time-limit
	/// one), keeps it in knightData and tells the listeners.
	/// </summary>
	public void LoadKnightActivityData()
	{
		RequestManager.inst.SendLoader("activity:getKnightActivityState", null, delegate (bool ret, object data)
		{
			if (ret)
			{
				KnightActivityData knight = new KnightActivityData();
				knight.Decode(data as System.Collections.Hashtable);
				knightData = knight;
				if (onActivityDataUpdate != null)
					onActivityDataUpdate();
				if (OnActivtyRefresh != null)
					OnActivtyRefresh();
			}
		}, true, false);
	}

	/// <summary>
	/// The running time-limit activity (points by round); empty until LoadTimeLimitActivityData
	/// got the server's state.
	/// </summary>
	public RoundActivityData CurrentTimeLimitActivity = new RoundActivityData();

	/// <summary>
	/// Asks the server for the time-limit activity's state, keeps it in CurrentTimeLimitActivity
	/// and then calls onLoaded (also when the request failed, with the state kept as it was).
	/// </summary>
	public void LoadTimeLimitActivityData(System.Action onLoaded)
	{
		RequestManager.inst.SendRequest("activity:getIntegralActivityState", null, delegate (bool ret, object data)
		{
			OnTimeLimitActivityLoaded(ret, data);
			if (onLoaded != null)
				onLoaded();
		}, true);
	}

	private void OnTimeLimitActivityLoaded(bool ret, object data)
	{
		if (ret)
		{
			RoundActivityData activity = new RoundActivityData();
			activity.Type = ActivityBaseData.ActivityType.TimeLimit;
			activity.Decode(data as System.Collections.Hashtable);
			int lastRound = CurrentTimeLimitActivity.CurrentRound.index;
			CurrentTimeLimitActivity = activity;
			// The running activity moved on to another round: the waiting screens start it.
			if (_timeLimitRunning && HadTimeLimitActivity() && activity.CurrentRound.index != lastRound && OnTimeLimitActivityStartNewRound != null)
				OnTimeLimitActivityStartNewRound();
		}
	}

	/// <summary>
	/// Whether a time-limit activity is running now.
	/// </summary>
	public bool HadTimeLimitActivity()
	{
		return !CurrentTimeLimitActivity.IsEmpty() && CurrentTimeLimitActivity.IsStart();
	}

	public void CheckPersonalActivity()
	{
		// Personal activities are loaded by their own screens; nothing is loaded at boot.
	}
}
