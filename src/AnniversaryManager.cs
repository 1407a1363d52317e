using System.Collections;
using DB;

/// <summary>
/// The anniversary event's time from the player's init data ("annv_data").
/// </summary>
public class AnniversaryManager
{
	private static AnniversaryManager _instance;

	public static AnniversaryManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AnniversaryManager();
			}
			return _instance;
		}
	}

	private long _endTime;

	/// <summary>
	/// End of the anniversary in server seconds; 0 while no anniversary data came.
	/// </summary>
	public long EndTime
	{
		get { return _endTime; }
	}

	public void SetUp(object orgData)
	{
		Hashtable data;
		if (DatabaseTools.CheckAndParseOrgData(orgData, out data))
		{
			DatabaseTools.UpdateData(data, ServerConst.str_end_time, ref _endTime);
		}
	}

	public void Initialize()
	{
		// The anniversary time comes with the init data (SetUp); there is nothing more to load.
	}
}
