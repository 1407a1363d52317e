/// <summary>
/// The tavern wheel: whether it is open, its reward group and when it ends, as the init data
/// ("open_tavern_wheel") gives them.
/// </summary>
public class RoulettePayload
{
	private static RoulettePayload _instance;

	public static RoulettePayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RoulettePayload();
			}
			return _instance;
		}
	}

	public bool IsOpen;
	public long GroupId;

	/// <summary>
	/// End of the wheel in server seconds.
	/// </summary>
	public long EndTime;

	/// <summary>
	/// Set while the server holds the wheel paused: nothing can be picked or spun then.
	/// </summary>
	public bool IsRoulettePaused;

	/// <summary>
	/// The wheel is closed when it is not open or its end has passed.
	/// </summary>
	public bool IsRouletteClose
	{
		get { return !IsOpen || NetServerTime.inst.ServerTimestamp >= EndTime; }
	}

	/// <summary>
	/// Called by the boot with the other payloads. The wheel's state comes with the init data, so
	/// there is nothing more to load here.
	/// </summary>
	public void Initialize()
	{
	}
}
