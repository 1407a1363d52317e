/// <summary>
/// The city's construction queues: one always, and a second while a bought build-queue job
/// (JOB_ONE_MORE_BUILD_QUEUE) runs; the second only takes jobs that end before it does.
/// </summary>
public class BuildQueueManager
{
	private static BuildQueueManager _instance;

	public static BuildQueueManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BuildQueueManager();
			}
			return _instance;
		}
	}

	/// <summary>Seconds left on the second queue; 0 when none is bought.</summary>
	public int GetRemainQueueTime()
	{
		JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_ONE_MORE_BUILD_QUEUE);
		if (job == null || job.IsFinished())
		{
			return 0;
		}
		return (int)job.LeftTime();
	}

	/// <summary>True when a job of this many seconds finds no free queue to run in.</summary>
	public bool IsBuildQueueFull(double time)
	{
		int busy = CountRunning(JobEvent.JOB_BUILDING_CONSTRUCTION) + CountRunning(JobEvent.JOB_BUILDING_DECONSTRUCTION);
		if (busy == 0)
		{
			return false;
		}
		if (busy >= 2)
		{
			return true;
		}
		return GetRemainQueueTime() < time;
	}

	/// <summary>Offers to buy more time for the second queue.</summary>
	public void GetMoreQueueTime(BuildQueuePopup.Parameter data)
	{
		UI.UIManager.inst.OpenPopup("BuildQueuePopup", data);
	}

	private static int CountRunning(JobEvent jobEvent)
	{
		int count = 0;
		foreach (JobHandle job in JobManager.Instance.GetJobDictByClass(jobEvent).Values)
		{
			if (!job.IsFinished())
			{
				count++;
			}
		}
		return count;
	}
}
