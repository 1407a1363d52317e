using UI;

/// <summary>
/// Hub entry of the alliance round event (Data is its AllianceActivityData): once started it
/// opens the alliance event's detail screen.
/// </summary>
public class AllianceActivityUIData : RoundActivityUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.AllianceActivity; }
	}

	protected override void OpenStartedDetail()
	{
		UIManager.inst.OpenDlg("Activity/AllianceActivityDetailDlg", new AllianceActivityDetailDlg.Parameter { data = RoundData }, true, true, true);
	}
}
