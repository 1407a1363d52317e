// Stand-in for the Facebook SDK's settings: which of the configured Facebook apps is used.
namespace Facebook.Unity
{
	public static class FacebookSettings
	{
		public static int SelectedAppIndex { get; set; }
	}
}
