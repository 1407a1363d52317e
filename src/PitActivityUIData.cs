/// <summary>
/// Hub entry of the abyss exploration (Data is the PitActivityData): opening it refreshes the
/// exploration's state and opens its screen.
/// </summary>
public class PitActivityUIData : ActivityBaseUIData
{
	private PitActivityData PitData
	{
		get { return Data as PitActivityData; }
	}

	public override ActivityType Type
	{
		get { return ActivityType.Pit; }
	}

	public override long StartTime
	{
		get { return PitData.StartTime; }
	}

	public override long EndTime
	{
		get { return PitData.EndTime; }
	}

	public override string ImagePath
	{
		get { return "Texture/GUI_Textures/pit_explore_banner"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("event_pit_explore_name");
	}

	public override string GetNormalDesc()
	{
		return Utils.XLAT("event_pit_explore_description");
	}

	public override void DisplayActivityDetail()
	{
		PitExplorePayload.Instance.ShowPitActivityScene();
	}
}
