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

	private HubPort _port;

	public void Initialize()
	{
		if (_port != null)
			return;
		_port = MessageHub.inst.GetPortByAction("world_boss_end");
		_port.AddEvent(OnWorldBossEnd);
	}

	private void OnWorldBossEnd(object result)
	{
		NeedToRefreshActivityMainDlg = true;
		ActivityManager.Intance.LoadWorldBossActivityData();
	}

	public void Dispose()
	{
		if (_port != null)
		{
			_port.RemoveEvent(OnWorldBossEnd);
			_port = null;
		}
	}
}
