using UI;

/// <summary>
/// Hub entry of the dragon knight arena (Data is its ActivityBaseData): opening it opens the
/// arena screen.
/// </summary>
public class DKArenaActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.DKArena; }
	}

	public override string ImagePath
	{
		get { return "Texture/Events/dk_arena_image"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("event_dk_arena_name");
	}

	public override string GetNormalDesc()
	{
		return Utils.XLAT("event_dk_arena_description");
	}

	public override void DisplayActivityDetail()
	{
		UIManager.inst.OpenDlg("DragonKnight/DragonKnightArenaDlg", null, true, true, true);
	}
}
