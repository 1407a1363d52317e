using UI;

/// <summary>
/// Hub entry of the alliance boss, shown while the alliance has a portal; it has no Data and no
/// schedule (the banner shows the portal's state instead of a time). Opening it lists the
/// alliance bosses.
/// </summary>
public class AllianceBossActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.AllianceBoss; }
	}

	public override bool IsStart()
	{
		return ActivityManager.Intance.isPortalExist;
	}

	public override bool IsFinish()
	{
		return !ActivityManager.Intance.isPortalExist;
	}

	public override string ImagePath
	{
		get { return "Texture/AllianceBoss/world_boss"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("event_alliance_boss_name");
	}

	public override string GetNormalDesc()
	{
		return ActivityManager.Intance.GetPortalTimeStr();
	}

	public override void DisplayActivityDetail()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceBossListDlg", null, true, true, true);
	}
}
