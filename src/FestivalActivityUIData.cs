using UI;

/// <summary>
/// Hub entry of one festival (Data is its ActivityManager.FestivalActivityData). Its texts and
/// picture are named after the festival's row id in the festival table; opening it shows the
/// festival's entrance panel inside the hub.
/// </summary>
public class FestivalActivityUIData : ActivityBaseUIData
{
	private ActivityManager.FestivalActivityData FestivalData
	{
		get { return Data as ActivityManager.FestivalActivityData; }
	}

	private FestivalActivesInfo Info
	{
		get { return ConfigManager.inst.DB_FestivalActives.GetData(FestivalData.activityId); }
	}

	public override ActivityType Type
	{
		get { return ActivityType.Festival; }
	}

	public override long StartTime
	{
		get { return FestivalData.startTime; }
	}

	public override long EndTime
	{
		get { return FestivalData.endTime; }
	}

	public override long ActivityID
	{
		get { return FestivalData.activityId; }
	}

	public override string ImagePath
	{
		get
		{
			FestivalActivesInfo info = Info;
			return info != null ? "Texture/Events/" + info.id : string.Empty;
		}
	}

	public override string GetName()
	{
		FestivalActivesInfo info = Info;
		return info != null ? Utils.XLAT(info.id + "_name") : string.Empty;
	}

	public override string GetNormalDesc()
	{
		FestivalActivesInfo info = Info;
		return info != null ? Utils.XLAT(info.id + "_description") : string.Empty;
	}

	public override void DisplayActivityDetail()
	{
		ActivityMainDlg dlg = UIManager.inst.GetDlg<ActivityMainDlg>("Activity/ActivityMainDlg");
		if (dlg != null)
		{
			dlg.ShowFestivalEntrance(ActivityID);
		}
	}
}
