/// <summary>
/// An event icon of the activity hub: clicking it opens the event it shows (the hub data object
/// its IconData carries); icons without one, like the not-started popup's, do nothing. An icon of
/// an event is named after it (Event_Knight, Event_Festival_1, ...), so each can be told apart.
/// </summary>
public class ActivityItemRenderer : Icon
{
	public override void Init()
	{
		base.Init();
		ActivityBaseUIData activity = Activity;
		if (activity != null)
			name = "Event_" + activity.Type + (activity.Type == ActivityBaseUIData.ActivityType.Festival ? "_" + activity.ActivityID : string.Empty);
	}

	private ActivityBaseUIData Activity
	{
		get
		{
			IconData iconData = data as IconData;
			return iconData != null ? iconData.Data as ActivityBaseUIData : null;
		}
	}

	public void OnItemClick()
	{
		ActivityBaseUIData activity = Activity;
		if (activity != null)
			activity.DisplayActivityDetail();
	}
}
