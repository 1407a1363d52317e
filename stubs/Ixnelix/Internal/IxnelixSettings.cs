// Stand-in for the publisher SDK's settings: the values the game hands over before Install.
namespace Ixnelix.Internal
{
	public static class IxnelixSettings
	{
		public static string IxnelixGameId { get; set; }
		public static string IxnelixGameKey { get; set; }
		public static string Environment { get; set; }

		public static string FacebookAppId { get; set; }
		public static string FacebookAppName { get; set; }
		public static bool FacebookEnabled { get; set; }

		public static string AndroidKeystorePath { get; set; }
		public static string AndroidKeystoreAlias { get; set; }
		public static string AndroidKeystorePassword { get; set; }
		public static string AndroidKeystoreAliasPassword { get; set; }
		public static string AndroidTargetSdkVersion { get; set; }
		public static string AndroidMinSdkVersion { get; set; }
		public static string AndroidCompileSdkVersion { get; set; }
	}
}
