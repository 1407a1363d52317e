/// <summary>
/// The order of the announcement popups shown after login; isFirstAnnPopupClosed is set once the
/// player has left the first one (the anniversary sale).
/// </summary>
public class AnnouncementPopupController
{
	private static AnnouncementPopupController _instance;

	public bool isFirstAnnPopupClosed;

	public static AnnouncementPopupController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AnnouncementPopupController();
			}
			return _instance;
		}
	}
}
