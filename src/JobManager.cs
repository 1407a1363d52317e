using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's timed jobs, kept by job id. Rows come with the server data (an ArrayList of job
/// rows, see JobHandle.Decode); a "job_complete" push removes the job it names.
/// </summary>
public class JobManager
{
	private static JobManager _instance;

	public static JobManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new JobManager();
			}
			return _instance;
		}
	}

	private Dictionary<long, JobHandle> _jobs = new Dictionary<long, JobHandle>();

	/// <summary>Raised with the job id when a job arrives that was not known yet.</summary>
	public event System.Action<long> OnJobCreated;

	/// <summary>Raised with the job id after a job has been removed.</summary>
	public event System.Action<long> OnJobRemove;

	protected JobManager()
	{
		MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobComplete);
	}

	/// <summary>
	/// Adds or updates the jobs of the rows. A row without a job id is skipped.
	/// </summary>
	public void UpdateDatas(object orgData)
	{
		ArrayList rows = orgData as ArrayList;
		if (rows == null)
		{
			return;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			Hashtable row = rows[i] as Hashtable;
			long jobId = 0;
			if (!DB.DatabaseTools.UpdateData(row, ServerConst.str_job_id, ref jobId))
			{
				continue;
			}
			JobHandle job;
			bool created = !_jobs.TryGetValue(jobId, out job);
			if (created)
			{
				job = new JobHandle(jobId);
				_jobs.Add(jobId, job);
			}
			job.Decode(row);
			if (created && OnJobCreated != null)
			{
				OnJobCreated(jobId);
			}
		}
	}

	private void OnJobComplete(object data)
	{
		long jobId = 0;
		if (DB.DatabaseTools.UpdateData(data as Hashtable, ServerConst.str_job_id, ref jobId) && _jobs.Remove(jobId))
		{
			if (OnJobRemove != null)
			{
				OnJobRemove(jobId);
			}
		}
	}

	/// <summary>All known jobs by id; the manager's own table, not to be changed by callers.</summary>
	public Dictionary<long, JobHandle> GetJobDict()
	{
		return _jobs;
	}

	public JobHandle GetJob(long jobId)
	{
		JobHandle job;
		_jobs.TryGetValue(jobId, out job);
		return job;
	}

	/// <summary>
	/// The job only while its end time is still ahead.
	/// </summary>
	public JobHandle GetUnfinishedJob(long jobId)
	{
		JobHandle job = GetJob(jobId);
		if (job != null && !job.IsFinished())
		{
			return job;
		}
		return null;
	}

	public Dictionary<long, JobHandle> GetJobDictByClass(JobEvent jobEvent)
	{
		Dictionary<long, JobHandle> result = new Dictionary<long, JobHandle>();
		foreach (KeyValuePair<long, JobHandle> pair in _jobs)
		{
			if (pair.Value.GetJobEvent() == jobEvent)
			{
				result.Add(pair.Key, pair.Value);
			}
		}
		return result;
	}

	/// <summary>
	/// The first job of the kind, or null when there is none.
	/// </summary>
	public JobHandle GetSingleJobByClass(JobEvent jobEvent)
	{
		foreach (JobHandle job in _jobs.Values)
		{
			if (job.GetJobEvent() == jobEvent)
			{
				return job;
			}
		}
		return null;
	}

	public JobHandle GetJobWithUidAndType(long uid, JobEvent jobEvent)
	{
		foreach (JobHandle job in _jobs.Values)
		{
			if (job.Uid == uid && job.GetJobEvent() == jobEvent)
			{
				return job;
			}
		}
		return null;
	}
}
