/*
 * The fallen knight event as the server sends it. Besides the base schedule it holds the siege the
 * player's alliance started (its start time, the time between two knight waves, where the current
 * knight stands and how many of its marches are out), the alliance's best score that caps the
 * difficulty, whether the alliance may not start a siege and the past rankings (history with
 * user_history and alliance_history). The waves are the rows of the fallen knight main table, one
 * knight each, appearing wave_interval seconds apart from the siege start.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public class KnightActivityData : ActivityBaseData
{
	struct Params
	{
		public const string ACTIVITY_TIME = "activity_time";
		public const string WAVE_INTERVAL = "wave_interval";
		public const string IS_FINISHED = "is_finished";
		public const string IS_FORBIDDEN = "is_forbidden";
		public const string TOP_SCORE = "top_score";
		public const string SCORE = "score";
		public const string ALLIANCE_SCORE = "alliance_score";
		public const string MARCH_COUNT = "march_count";
		public const string COORDINATE = "coordinate";
		public const string HISTORY = "history";
	}

	public KnightActivityData()
	{
		Type = ActivityType.Knight;
	}

	/// <summary>
	/// When the alliance started the siege (server seconds); 0 while none was started.
	/// </summary>
	public long activityTime;
	public long waveInterval;
	public long topScore;
	/// <summary>
	/// The player's and the alliance's points in the running siege; the score rewards need both.
	/// </summary>
	public long score;
	public long allianceScore;
	public long marchCount;
	public Coordinate curCoordinate;
	public Hashtable history = new Hashtable();

	bool _finished;
	bool _forbidden;

	public override void Decode(Hashtable source)
	{
		base.Decode(source);
		if (source == null)
			return;
		DatabaseTools.UpdateData(source, Params.ACTIVITY_TIME, ref activityTime);
		DatabaseTools.UpdateData(source, Params.WAVE_INTERVAL, ref waveInterval);
		DatabaseTools.UpdateData(source, Params.IS_FINISHED, ref _finished);
		DatabaseTools.UpdateData(source, Params.IS_FORBIDDEN, ref _forbidden);
		DatabaseTools.UpdateData(source, Params.TOP_SCORE, ref topScore);
		DatabaseTools.UpdateData(source, Params.SCORE, ref score);
		DatabaseTools.UpdateData(source, Params.ALLIANCE_SCORE, ref allianceScore);
		DatabaseTools.UpdateData(source, Params.MARCH_COUNT, ref marchCount);
		Hashtable coordinate = source[Params.COORDINATE] as Hashtable;
		if (coordinate != null)
		{
			DatabaseTools.UpdateData(coordinate, "k", ref curCoordinate.K);
			DatabaseTools.UpdateData(coordinate, "x", ref curCoordinate.X);
			DatabaseTools.UpdateData(coordinate, "y", ref curCoordinate.Y);
		}
		Hashtable orgHistory = source[Params.HISTORY] as Hashtable;
		if (orgHistory != null)
			history = orgHistory;
	}

	public long startTime
	{
		get { return StartTime; }
	}

	public long endTime
	{
		get { return EndTime; }
	}

	/// <summary>
	/// An event is scheduled (it may not have started yet).
	/// </summary>
	public bool isContainActivity
	{
		get { return !IsEmpty(); }
	}

	/// <summary>
	/// The alliance started a siege in this event.
	/// </summary>
	public bool isActivity
	{
		get { return activityTime > 0 && !IsEmpty(); }
	}

	/// <summary>
	/// The event runs and no siege was started yet.
	/// </summary>
	public bool isActivityAbleToStart
	{
		get { return IsStart() && activityTime <= 0; }
	}

	public bool isActivityForbidden
	{
		get { return _forbidden; }
	}

	public bool isActivityOver
	{
		get { return !IsEmpty() && EndTime <= NetServerTime.inst.ServerTimestamp; }
	}

	/// <summary>
	/// The siege is over: the server says so, or the last wave's time has passed.
	/// </summary>
	public bool isFinished
	{
		get
		{
			if (!isActivity)
				return false;
			return _finished || NetServerTime.inst.ServerTimestamp >= activityTime + GetFallenKnightTotalInvadeTime();
		}
	}

	int TotalWaves
	{
		get { return ConfigManager.inst.DB_FallenKnightMain.GetFallenKnightMainList().Count; }
	}

	/// <summary>
	/// The whole siege: one interval per wave.
	/// </summary>
	public long GetFallenKnightTotalInvadeTime()
	{
		return waveInterval * TotalWaves;
	}

	/// <summary>
	/// The wave now attacking, from 1 to the number of waves; 0 before the siege starts.
	/// </summary>
	public int GetFallenKnightCurrentWaves()
	{
		if (!isActivity || waveInterval <= 0)
			return 0;
		long passed = NetServerTime.inst.ServerTimestamp - activityTime;
		if (passed < 0)
			return 0;
		int wave = (int)(passed / waveInterval) + 1;
		return wave > TotalWaves ? TotalWaves : wave;
	}

	public int GetFallenKnightRemainedWaves()
	{
		int remained = TotalWaves - GetFallenKnightCurrentWaves();
		return remained > 0 ? remained : 0;
	}

	/// <summary>
	/// The time until the next wave appears, formatted; zero once the last wave is out.
	/// </summary>
	public string GetNextWaveAppearTime()
	{
		long left = 0;
		int wave = GetFallenKnightCurrentWaves();
		if (wave < TotalWaves)
			left = activityTime + wave * waveInterval - NetServerTime.inst.ServerTimestamp;
		return Utils.FormatTime(left > 0 ? left : 0, false, true, true);
	}

	/// <summary>
	/// The knight of the wave (1-based): the NPC of that main table row.
	/// </summary>
	public string GetCurrentFallenKnightName(int wave)
	{
		List<FallenKnightMainInfo> waves = ConfigManager.inst.DB_FallenKnightMain.GetFallenKnightMainList();
		if (wave < 1 || wave > waves.Count)
			return string.Empty;
		long npcId = 0;
		long.TryParse(waves[wave - 1].NpcId, out npcId);
		NPC_Info npc = ConfigManager.inst.DB_NPC.GetData(npcId);
		return npc != null ? npc.LOC_Name : string.Empty;
	}
}
