/*
 * Hub entry of an event played in rounds (Data is its RoundActivityData). Name, description and
 * picture come from the activity main table row of the current round's sub-event. Before the
 * event starts, opening it shows the not-started popup with the top rewards; once started, each
 * kind opens its own detail screen (OpenStartedDetail).
 */
using UI;

public abstract class RoundActivityUIData : ActivityBaseUIData
{
	protected RoundActivityData RoundData
	{
		get { return Data as RoundActivityData; }
	}

	private ActivityMainInfo MainInfo
	{
		get
		{
			ActivityMainSubInfo sub = ConfigManager.inst.DB_ActivityMainSub.GetData(RoundData.CurrentRound.ActivitySubConfigID);
			return sub != null ? ConfigManager.inst.DB_ActivityMain.GetData(sub.ActivityMainID) : null;
		}
	}

	public override string GetName()
	{
		ActivityMainInfo info = MainInfo;
		return info != null ? info.LocName : string.Empty;
	}

	public override string GetNormalDesc()
	{
		ActivityMainInfo info = MainInfo;
		return info != null ? info.LocDescription : string.Empty;
	}

	public override string ImagePath
	{
		get
		{
			ActivityMainInfo info = MainInfo;
			return info != null ? "Texture/Events/" + info.image : string.Empty;
		}
	}

	/// <summary>
	/// Seconds left of the whole event (to its start while it has not begun). The server sends one
	/// schedule for the event, so this is the schedule's remaining time.
	/// </summary>
	public long GetTotalRemainTime()
	{
		return GetRemainTime();
	}

	public override void DisplayActivityDetail()
	{
		if (!IsStart())
		{
			UIManager.inst.OpenPopup("Activity/ActivityNotStartPopup", new ActivityNotStartPopup.Parameter { baseData = this });
			return;
		}
		OpenStartedDetail();
	}

	protected abstract void OpenStartedDetail();
}
