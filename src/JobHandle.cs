using System.Collections;
using DB;

/// <summary>
/// One timed job of the server (building, research, training, shield...): its id, kind, owner,
/// start and end times in server seconds and the job's own data table.
/// </summary>
public class JobHandle
{
	private long _jobId;
	private JobEvent _jobEvent;
	private long _uid;
	private long _startTime;
	private long _endTime;
	private object _data;

	public JobHandle(long jobId)
	{
		_jobId = jobId;
	}

	/// <summary>A job tests true when it exists: "if (job)".</summary>
	public static implicit operator bool(JobHandle job)
	{
		return !ReferenceEquals(job, null);
	}

	public long GetJobID()
	{
		return _jobId;
	}

	public JobEvent GetJobEvent()
	{
		return _jobEvent;
	}

	public long Uid
	{
		get { return _uid; }
	}

	public long StartTime()
	{
		return _startTime;
	}

	public long EndTime()
	{
		return _endTime;
	}

	/// <summary>
	/// The whole length of the job in seconds.
	/// </summary>
	public long Duration()
	{
		return _endTime - _startTime;
	}

	public object Data
	{
		get { return _data; }
	}

	/// <summary>
	/// Seconds until the end time; 0 once it has passed.
	/// </summary>
	public long LeftTime()
	{
		long left = _endTime - NetServerTime.inst.ServerTimestamp;
		return left > 0 ? left : 0;
	}

	public bool IsFinished()
	{
		return LeftTime() <= 0;
	}

	/// <summary>
	/// Reads a job row {job_id, uid, event, start_time, end_time, data}; keys that are missing
	/// leave their field as it was.
	/// </summary>
	public void Decode(Hashtable row)
	{
		DatabaseTools.UpdateData(row, "uid", ref _uid);
		DatabaseTools.UpdateData(row, "start_time", ref _startTime);
		DatabaseTools.UpdateData(row, "end_time", ref _endTime);
		int jobEvent = (int)_jobEvent;
		if (DatabaseTools.UpdateData(row, "event", ref jobEvent))
		{
			_jobEvent = (JobEvent)jobEvent;
		}
		if (row.ContainsKey("data"))
		{
			_data = row["data"];
		}
	}
}
