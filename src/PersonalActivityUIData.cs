using UI;

/// <summary>
/// Hub entry of the personal round event (Data is its RoundActivityData): once started it opens
/// the event's detail screen, which has no ranking.
/// </summary>
public class PersonalActivityUIData : RoundActivityUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.Personal; }
	}

	protected override void OpenStartedDetail()
	{
		UIManager.inst.OpenDlg("Activity/ActivityDetailDlgWithoutRank", new ActivityDetailDlgWithoutRank.Parameter { data = RoundData }, true, true, true);
	}
}
