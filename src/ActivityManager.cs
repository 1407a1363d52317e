/// <summary>
/// The running activities the boot and the screens read: the alliance war round and the pit
/// activity. OnGameModeReady loads the activity state once the game mode is up.
/// </summary>
public class ActivityManager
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
	public PitActivityData pitData = new PitActivityData();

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
		RequestManager.inst.SendLoader("activity:getIntegralActivityState", null, null, true, false);
	}

	public void CheckPersonalActivity()
	{
		// Personal activities are loaded by their own screens; nothing is loaded at boot.
	}
}
