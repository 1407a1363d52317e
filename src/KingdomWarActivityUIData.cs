using UI;

/// <summary>
/// Hub entry of the throne invasion (Data is the KingdomWarActivityData); only in the grid. Its
/// time counts to the next change of the invading kingdoms during the war, to the start before.
/// Opening it shows the kingdoms taking part.
/// </summary>
public class KingdomWarActivityUIData : ActivityBaseUIData
{
	private KingdomWarActivityData KingdomWarData
	{
		get { return Data as KingdomWarActivityData; }
	}

	public override ActivityType Type
	{
		get { return ActivityType.KingdomWar; }
	}

	public override long StartTime
	{
		get { return KingdomWarData.StartTime; }
	}

	public override long EndTime
	{
		get { return KingdomWarData.EndTime; }
	}

	public override string TimePre
	{
		get { return KingdomWarData.IsInWar ? "throne_invasion_kingdoms_change_time" : "throne_invasion_starts_in_time"; }
	}

	public override long GetRemainTime()
	{
		return KingdomWarData.RemainTime;
	}

	public override string ImagePath
	{
		get { return "Texture/GUI_Textures/avalon_state_top_banner"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("throne_invasion_title");
	}

	public override void DisplayActivityDetail()
	{
		UIManager.inst.OpenPopup("Activity/KingdomWarPopup", new KingdomWarPopup.Parameter { data = KingdomWarData });
	}
}
