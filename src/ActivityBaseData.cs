/*
 * Holds the start time, end time and activity id shared by every activity, filled from a server
 * Hashtable by Decode. It then answers whether the activity is running and how long remains by
 * comparing those times with NetServerTime's server timestamp. Subclasses may override the type,
 * decoding, emptiness, id and remaining-time members. They can use AddDict and AddList to gather
 * positive, non-repeated ids. The fields start at zero, so Decode has to run before IsEmpty,
 * IsStart or RemainTime say anything useful.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ActivityBaseData 
{
	public enum ActivityType
	{
		None = 0,
		TimeLimit = 1,
		AllianceBoss = 2,
		AllianceActivity = 3,
		AllianceWar = 4,
		Festival = 5,
		Knight = 6,
		Personal = 7,
		WorldBoss = 8,
		DKArena = 9
	}

	struct Params
	{
		public const string START_TIME = "start_time";
		public const string END_TIME = "end_time";
		public const string ACTIVITY_MAIN_ID = "activity_id";
	}


	ActivityType _type;
	long _startTime;
	long _endTime;
	long _activityId;

	public ActivityBaseData () 
	{
	}

	public virtual ActivityType Type
	{
		get
		{
			return _type;
		}

		set
		{
			_type = value;
		}
	}

	/// <summary>
	/// Each key is read only when it is present and non-null, and a missing key leaves its field
	/// unchanged. A value whose text is not a long makes TryParse write 0, so bad input resets that
	/// field rather than keeping its old value.
	/// </summary>
	public virtual void Decode(Hashtable source)
	{
		if (source == null)
			return;
		string str = string.Empty;
		if (source.ContainsKey(Params.START_TIME) && source[Params.START_TIME] != null)
		{
			str = source[Params.START_TIME].ToString();
			long.TryParse(str, out _startTime);
		}
		if (source.ContainsKey(Params.END_TIME) && source[Params.END_TIME] != null)
		{
			str = source[Params.END_TIME].ToString();
			long.TryParse(str, out _endTime);

		}
		if (source.ContainsKey(Params.ACTIVITY_MAIN_ID) && source[Params.ACTIVITY_MAIN_ID] != null)
		{
			str = source[Params.ACTIVITY_MAIN_ID].ToString();
			long.TryParse(str, out _activityId);
		}
	}

	/// <summary>
	/// A time of zero or below on either side counts as empty, which covers data that was never
	/// decoded.
	/// </summary>
	public virtual bool IsEmpty()
	{
		return _startTime <= 0 || _endTime <= 0;
	}

	public long StartTime
	{
		get
		{
			return _startTime;
		}
	}

	public long EndTime
	{
		get
		{
			return _endTime;
		}
	}

	public virtual long ActivityId
	{
		get
		{
			return _activityId;
		}
	}
	/// <summary>
	/// Non-positive keys or values are ignored, and for a repeated key the first value added is
	/// kept.
	/// </summary>
	protected void AddDict(Dictionary<long, long> souces, long key, long value)
	{
		if (key <= 0 || value <= 0)
			return;
		if (souces.ContainsKey(key))
			return;
		souces.Add(key, value);
	}

	/// <summary>
	/// Non-positive values and values already in the list are skipped, so the list keeps first-seen
	/// order without duplicates.
	/// </summary>
	protected void AddList(List<long> souces, long value)
	{
		if (value <= 0)
			return;
		if (souces.Contains(value))
			return;
		souces.Add(value);
	}

	/// <summary>
	/// Running means start &lt;= now &lt; end, so at the exact end second the activity already
	/// counts as not started.
	/// </summary>
	public bool IsStart()
	{
		return (StartTime <= NetServerTime.inst.ServerTimestamp && EndTime > NetServerTime.inst.ServerTimestamp);
	}

	/// <summary>
	/// With start 100 and end 200, now 150 gives 50 (time to end) and now 80 gives 20 (time to
	/// start); once past the end, now 250 gives 100 - 250 = -150.
	/// </summary>
	public virtual long RemainTime
	{
		get
		{
			if (IsStart())
				return (EndTime - NetServerTime.inst.ServerTimestamp);
			else
				return (StartTime - NetServerTime.inst.ServerTimestamp);
		}
	}
}
