using UI;

/// <summary>
/// Hub entry of the fallen knight event (Data is the KnightActivityData): it opens the event's
/// screen.
/// </summary>
public class KnightActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.Knight; }
	}

	public override string ImagePath
	{
		get { return "Texture/Events/fallen_knight_image_big"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("event_fallen_knight_name");
	}

	public override string GetNormalDesc()
	{
		return Utils.XLAT("event_fallen_knight_description");
	}

	public override void DisplayActivityDetail()
	{
		KnightActivityData data = Data as KnightActivityData;
		UIManager.inst.OpenDlg("Activity/ActivityFallenKnightDlg", new ActivityFallenKnightDlg.Params { internalId = data != null ? data.ActivityId : 0 }, true, true, true);
	}
}
