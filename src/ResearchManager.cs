using System.Collections;
using I2.Loc;

/// <summary>
/// The research the player has running: the research job (JOB_RESEARCH) and the research id its
/// data names.
/// </summary>
public class ResearchManager
{
	/// <summary>
	/// A research named by the research job.
	/// </summary>
	public class Research
	{
		public long JobId;
		public string ResearchId;

		public bool IsInProgress
		{
			get { return JobManager.Instance.GetUnfinishedJob(JobId) != null; }
		}

		public string Name
		{
			get { return ScriptLocalization.Get(ResearchId + "_name", false); }
		}
	}

	private static ResearchManager _inst;

	public static ResearchManager inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new ResearchManager();
			}
			return _inst;
		}
	}

	/// <summary>
	/// Null while no research job exists.
	/// </summary>
	public Research CurrentResearch
	{
		get
		{
			JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_RESEARCH);
			if (job == null)
			{
				return null;
			}
			Research research = new Research();
			research.JobId = job.GetJobID();
			Hashtable data = job.Data as Hashtable;
			if (data != null && data[ServerConst.str_research_param_research_id] != null)
			{
				research.ResearchId = data[ServerConst.str_research_param_research_id].ToString();
			}
			return research;
		}
	}

	public long GetJobId(Research research)
	{
		return research.JobId;
	}
}
