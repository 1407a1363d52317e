/// <summary>
/// An event icon of the activity hub: clicking it opens the event it shows (the hub data object
/// its IconData carries); icons without one, like the not-started popup's, do nothing.
/// </summary>
public class ActivityItemRenderer : Icon
{
	public void OnItemClick()
	{
		IconData iconData = data as IconData;
		if (iconData == null)
			return;
		ActivityBaseUIData activity = iconData.Data as ActivityBaseUIData;
		if (activity != null)
			activity.DisplayActivityDetail();
	}
}
