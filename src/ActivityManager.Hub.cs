using System;
using System.Collections;

/// <summary>
/// The other events of the activity hub: throne invasion, dragon knight arena, world boss, the
/// personal and the alliance round events, and the alliance war and the pit, whose screens load
/// them by their own actions. Each is loaded from the server (the others' actions named like the
/// other activity actions, "activity:get...State"); a loaded event that starts after the hub was
/// last opened (NEW_ACTIVITY_TIME, stored by the hub) marks HasNewActivty.
/// </summary>
public partial class ActivityManager
{
	private const string NEW_ACTIVITY_TIME = "NEW_ACTIVITY_TIME";

	public KingdomWarActivityData kingdomWarData = new KingdomWarActivityData();
	public ActivityBaseData dkArenaActivity = NewActivityData(ActivityBaseData.ActivityType.DKArena);
	public ActivityBaseData worldBoss = NewActivityData(ActivityBaseData.ActivityType.WorldBoss);
	public RoundActivityData personalData = NewRoundData(new RoundActivityData(), ActivityBaseData.ActivityType.Personal);
	public AllianceActivityData allianceActivity = (AllianceActivityData)NewRoundData(new AllianceActivityData(), ActivityBaseData.ActivityType.AllianceActivity);

	/// <summary>
	/// An event began after the hub was last opened; the hub clears it when shown.
	/// </summary>
	public bool HasNewActivty;

	private static ActivityBaseData NewActivityData(ActivityBaseData.ActivityType type)
	{
		ActivityBaseData data = new ActivityBaseData();
		data.Type = type;
		return data;
	}

	private static RoundActivityData NewRoundData(RoundActivityData data, ActivityBaseData.ActivityType type)
	{
		data.Type = type;
		return data;
	}

	/// <summary>
	/// Whether the hub has anything to show: the same checks as the hub's own list.
	/// </summary>
	public bool isActivityExist
	{
		get
		{
			long now = NetServerTime.inst.ServerTimestamp;
			return !kingdomWarData.IsEmpty()
				|| pitData.IsActivityShouldOpen
				|| !dkArenaActivity.IsEmpty()
				|| !worldBoss.IsEmpty()
				|| !allianceWar.IsEmpty()
				|| (!personalData.IsEmpty() && personalData.EndTime > now)
				|| isPortalExist
				|| HadAllianceActivity()
				|| HadTimeLimitActivity()
				|| festivals.Count > 0
				|| (knightData.isContainActivity && knightData.EndTime > now);
		}
	}

	/// <summary>
	/// Whether the alliance round event is running now.
	/// </summary>
	public bool HadAllianceActivity()
	{
		return !allianceActivity.IsEmpty() && allianceActivity.IsStart();
	}

	/// <summary>
	/// The round event of the kind (time-limit, alliance or personal); null for other kinds.
	/// </summary>
	public RoundActivityData GetRoundData(ActivityBaseData.ActivityType type)
	{
		switch (type)
		{
			case ActivityBaseData.ActivityType.TimeLimit:
				return CurrentTimeLimitActivity;
			case ActivityBaseData.ActivityType.AllianceActivity:
				return allianceActivity;
			case ActivityBaseData.ActivityType.Personal:
				return personalData;
			default:
				return null;
		}
	}

	/// <summary>
	/// Loads the hub's other events and listens for the world boss's end.
	/// </summary>
	public void LoadHubActivityData()
	{
		WorldBossActivityPayload.Instance.Initialize();
		LoadHubActivity("activity:getKingdomWarActivityState", delegate (Hashtable data)
		{
			KingdomWarActivityData kingdomWar = new KingdomWarActivityData();
			kingdomWar.Decode(data);
			kingdomWarData = kingdomWar;
			return kingdomWar.StartTime;
		});
		LoadHubActivity("activity:getDKArenaActivityState", delegate (Hashtable data)
		{
			ActivityBaseData arena = NewActivityData(ActivityBaseData.ActivityType.DKArena);
			arena.Decode(data);
			dkArenaActivity = arena;
			return arena.StartTime;
		});
		LoadWorldBossActivityData();
		LoadHubActivity("AC:getActivityInfo", delegate (Hashtable data)
		{
			allianceWar.Decode(data);
			return allianceWar.RegisterStartTime;
		});
		LoadHubActivity("Abyss:getActivityInfo", delegate (Hashtable data)
		{
			PitExplorePayload.Instance.Decode(data);
			return pitData.RegStartTime;
		});
		LoadHubActivity("activity:getPersonalActivityState", delegate (Hashtable data)
		{
			RoundActivityData personal = NewRoundData(new RoundActivityData(), ActivityBaseData.ActivityType.Personal);
			personal.Decode(data);
			personalData = personal;
			return personal.StartTime;
		});
		LoadHubActivity("activity:getAllianceActivityState", delegate (Hashtable data)
		{
			AllianceActivityData alliance = (AllianceActivityData)NewRoundData(new AllianceActivityData(), ActivityBaseData.ActivityType.AllianceActivity);
			alliance.Decode(data);
			allianceActivity = alliance;
			return alliance.StartTime;
		});
	}

	public void LoadWorldBossActivityData()
	{
		LoadHubActivity("activity:getWorldBossActivityState", delegate (Hashtable data)
		{
			ActivityBaseData boss = NewActivityData(ActivityBaseData.ActivityType.WorldBoss);
			boss.Decode(data);
			worldBoss = boss;
			return boss.StartTime;
		});
	}

	/// <summary>
	/// Sends the request; on success decode keeps the event and answers its start time, then the
	/// new-event mark is updated and the hub is told.
	/// </summary>
	private void LoadHubActivity(string action, Func<Hashtable, long> decode)
	{
		RequestManager.inst.SendLoader(action, null, delegate (bool ret, object data)
		{
			if (!ret)
				return;
			long startTime = decode(data as Hashtable);
			if (startTime > PlayerPrefsEx.GetIntByUid(NEW_ACTIVITY_TIME, 0))
				HasNewActivty = true;
			RaiseActivityRefresh();
		}, true, false);
	}
}
