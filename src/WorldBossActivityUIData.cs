using UI;

/// <summary>
/// Hub entry of the world boss event (Data is its ActivityBaseData). The bosses stand on the
/// kingdom map: once the event runs, opening it goes to the map (behind the cloud cover when
/// coming from another mode); before, it tells when the event starts.
/// </summary>
public class WorldBossActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type
	{
		get { return ActivityType.WorldBoss; }
	}

	public override string ImagePath
	{
		get { return "Texture/Events/icon_world_boss"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("event_world_boss_name");
	}

	public override string GetNormalDesc()
	{
		return Utils.XLAT("event_world_boss_description");
	}

	public override void DisplayActivityDetail()
	{
		if (!IsStart())
		{
			UIManager.inst.toast.Show(Utils.XLAT(TimePre, "1", Utils.FormatTime(GetRemainTime(), true, true, true)));
			return;
		}
		UIManager.inst.CloseDlg(null);
		if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
		{
			CitadelSystem.inst.OnLoadWorldMap();
		}
	}
}
