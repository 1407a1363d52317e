using UnityEngine;

/// <summary>
/// The countdown bar over a city building while one of its jobs runs (building, training,
/// healing, research, forging): what is going on, the time left and how far along the job is.
/// TimerBarManager spawns it, opens it on the building and drives OnUpdate every frame.
/// </summary>
public class CityTimerbar : MonoBehaviour
{
	public UILabel targetLabel;
	public UILabel timeLabel;
	public UISlider progressSlider;

	private long _jobId;
	private TimerType _type;
	private Transform _mount;

	public TimerType Type
	{
		get { return _type; }
	}

	public void SetDetails(long jobId, string targetName, TimerType type)
	{
		_jobId = jobId;
		_type = type;
		targetLabel.text = string.IsNullOrEmpty(targetName) ? string.Empty : Utils.XLAT(targetName);
	}

	/// <summary>Shows the bar over the building.</summary>
	public void Open(Transform mount)
	{
		_mount = mount;
		gameObject.SetActive(true);
		OnUpdate(0);
	}

	public void Close()
	{
		_mount = null;
		gameObject.SetActive(false);
	}

	public void OnUpdate(double delta)
	{
		if (_mount != null)
		{
			transform.position = _mount.position;
		}
		JobHandle job = JobManager.Instance.GetJob(_jobId);
		if (job == null)
		{
			return;
		}
		long left = job.LeftTime();
		timeLabel.text = Utils.FormatTime(left, true);
		long total = job.EndTime() - job.StartTime();
		progressSlider.value = total > 0 ? Mathf.Clamp01(1f - (float)left / total) : 1f;
	}
}
