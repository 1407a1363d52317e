using DB;

/// <summary>
/// The activity hub's view of the running events: once a second it checks which of the loaded
/// events (time-limit, alliance war, fallen knight) run now and raises OnActivityFinished when one
/// of them has just ended, OnActivtyRefresh when one has just begun. It also answers the alliance
/// boss entry (the alliance portal) for the hub.
/// </summary>
public partial class ActivityManager
{
	public event System.Action OnActivityFinished;
	public event System.Action OnActivtyRefresh;

	private bool _watching;
	private bool _timeLimitRunning;
	private bool _allianceWarRunning;
	private bool _knightRunning;
	private long _roundEndLoaded;

	private void StartWatchActivities()
	{
		if (_watching)
			return;
		_watching = true;
		_timeLimitRunning = HadTimeLimitActivity();
		_allianceWarRunning = IsAllianceWarRunning();
		_knightRunning = knightData.IsStart();
		Oscillator.Instance.secondEvent += OnWatchSecond;
	}

	private bool IsAllianceWarRunning()
	{
		return !allianceWar.IsEmpty() && NetServerTime.inst.ServerTimestamp < allianceWar.CloseTime;
	}

	private void OnWatchSecond(int time)
	{
		bool finished = false;
		bool started = false;
		bool timeLimitRunning = _timeLimitRunning;
		CheckRunning(HadTimeLimitActivity(), ref _timeLimitRunning, ref finished, ref started);
		// The activity's first round begins with it; its end finishes it.
		System.Action timeLimitEvent = _timeLimitRunning ? OnTimeLimitActivityStartNewRound : OnTimeLimitActivityFinish;
		if (timeLimitRunning != _timeLimitRunning && timeLimitEvent != null)
			timeLimitEvent();
		CheckRoundEnd();
		CheckRunning(IsAllianceWarRunning(), ref _allianceWarRunning, ref finished, ref started);
		CheckRunning(knightData.IsStart(), ref _knightRunning, ref finished, ref started);
		if (finished && OnActivityFinished != null)
			OnActivityFinished();
		if (started && OnActivtyRefresh != null)
			OnActivtyRefresh();
	}

	/// <summary>
	/// Once the running time-limit activity's round has ended, its next round's data is loaded
	/// (once for each round end); the loaded round raises OnTimeLimitActivityStartNewRound.
	/// </summary>
	private void CheckRoundEnd()
	{
		long roundEnd = CurrentTimeLimitActivity.CurrentRound.endTime;
		if (!_timeLimitRunning || roundEnd <= 0 || roundEnd > NetServerTime.inst.ServerTimestamp || roundEnd == _roundEndLoaded)
			return;
		_roundEndLoaded = roundEnd;
		LoadTimeLimitActivityData(null);
	}

	private void RaiseActivityRefresh()
	{
		if (OnActivtyRefresh != null)
			OnActivtyRefresh();
	}

	private static void CheckRunning(bool running, ref bool wasRunning, ref bool finished, ref bool started)
	{
		if (wasRunning && !running)
			finished = true;
		else if (!wasRunning && running)
			started = true;
		wasRunning = running;
	}

	/// <summary>
	/// The player's alliance has a portal, so the alliance boss entry is shown.
	/// </summary>
	public bool isPortalExist
	{
		get { return DBManager.inst.DB_AlliancePortal.GetAlliancePortalData() != null; }
	}

	/// <summary>
	/// The alliance boss entry's state text: summoned, cooling down (with the time left) or ready.
	/// </summary>
	public string GetPortalTimeStr()
	{
		return AllianceBuildUtils.GetAllianceBossSummonDesc();
	}
}
