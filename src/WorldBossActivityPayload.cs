/// <summary>
/// Follows the world boss event: when the server says a world boss has ended, the event's state is
/// loaded again and the activity hub is told to rebuild the next time it shows.
/// </summary>
public class WorldBossActivityPayload
{
	private static WorldBossActivityPayload _instance;

	public static WorldBossActivityPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WorldBossActivityPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set when the world boss event changed; the hub rebuilds on its next show and clears it.
	/// </summary>
	public bool NeedToRefreshActivityMainDlg;

	private bool _listening;

	/// <summary>
	/// Listens, once, to the end of world bosses that KingdomBossPayload relays.
	/// </summary>
	public void Initialize()
	{
		if (_listening)
			return;
		_listening = true;
		KingdomBossPayload.Instance.Initialize();
		KingdomBossPayload.Instance.OnKingdomBossFinish += OnWorldBossEnd;
	}

	private void OnWorldBossEnd()
	{
		NeedToRefreshActivityMainDlg = true;
		ActivityManager.Intance.LoadWorldBossActivityData();
	}
}
