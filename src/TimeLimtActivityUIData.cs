using UI;

/// <summary>
/// Hub entry of the personal time-limit event: once started it opens the event's detail screen.
/// </summary>
public class TimeLimtActivityUIData : RoundActivityUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.TimeLimit; }
	}

	protected override void OpenStartedDetail()
	{
		UIManager.inst.OpenDlg("Activity/ActivityDetailDlg", new ActivityDetailDlg.Parameter { data = RoundData }, true, true, true);
	}
}
