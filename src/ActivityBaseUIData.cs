/*
 * What the event hub shows for one event: its kind, its schedule, the texts and icons of the grid,
 * the banner and the not-started popup, and what opening it does. Data holds the event's own data
 * object (its type depends on the kind). The base answers from the schedule; each kind overrides
 * where it differs. The time texts take the formatted time as parameter "1".
 */
using UI;

public abstract class ActivityBaseUIData
{
	public enum ActivityType
	{
		None,
		TimeLimit,
		AllianceBoss,
		AllianceActivity,
		AlianceWar,
		Festival,
		Knight,
		Personal,
		WorldBoss,
		DKArena,
		KingdomWar,
		Pit
	}

	public object Data;

	public abstract ActivityType Type
	{
		get;
	}

	/// <summary>
	/// The event's key in the activity priority table.
	/// </summary>
	public virtual string EventKey
	{
		get { return Type.ToString(); }
	}

	public virtual long StartTime
	{
		get
		{
			ActivityBaseData data = Data as ActivityBaseData;
			return data != null ? data.StartTime : 0;
		}
	}

	public virtual long EndTime
	{
		get
		{
			ActivityBaseData data = Data as ActivityBaseData;
			return data != null ? data.EndTime : 0;
		}
	}

	public virtual long ActivityID
	{
		get
		{
			ActivityBaseData data = Data as ActivityBaseData;
			return data != null ? data.ActivityId : 0;
		}
	}

	/// <summary>
	/// The localization key of the banner's time text: time to the end once started, to the start
	/// before.
	/// </summary>
	public virtual string TimePre
	{
		get { return IsStart() ? "event_finishes_num" : "event_starts_num"; }
	}

	public virtual bool ShowADTime
	{
		get { return true; }
	}

	public virtual bool IsStart()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		return StartTime <= now && now < EndTime;
	}

	public virtual bool IsFinish()
	{
		return EndTime <= NetServerTime.inst.ServerTimestamp;
	}

	/// <summary>
	/// Seconds to the end once started, to the start before.
	/// </summary>
	public virtual long GetRemainTime()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		return IsStart() ? EndTime - now : StartTime - now;
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual string GetNormalDesc()
	{
		return string.Empty;
	}

	/// <summary>
	/// The event's picture; the grid, the banner and the not-started popup show it.
	/// </summary>
	public abstract string ImagePath
	{
		get;
	}

	/// <summary>
	/// The grid icon: picture and name; it carries this object so a click opens the event.
	/// </summary>
	public virtual IconData GetNormalIconData()
	{
		IconData data = new IconData(ImagePath, GetName());
		data.Data = this;
		return data;
	}

	public virtual IconData GetADIconData()
	{
		IconData data = new IconData(ImagePath, GetName());
		data.Data = this;
		return data;
	}

	public virtual IconData GetUnstartIconData()
	{
		return new IconData(ImagePath, GetName());
	}

	/// <summary>
	/// Opens the event's own screen.
	/// </summary>
	public abstract void DisplayActivityDetail();
}
