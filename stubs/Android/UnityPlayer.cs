// Stand-in for the Java side of the app on Android (reached through the engine's AndroidJavaObject
// bridge): Unity's player class, whose currentActivity is the app's launcher activity. The activity
// keeps the data of the notification the app was opened from (none here: no notification is
// tapped on this machine) until the game clears it.
namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	public class UnityPlayerActivity
	{
		/// <summary>The payload of a tapped local notification, and of a tapped GCM push.</summary>
		public string notificationData = string.Empty;
		public string gcmNotificationData = string.Empty;

		public string getNotificationData()
		{
			return notificationData;
		}

		public string getGCMNotificationData()
		{
			return gcmNotificationData;
		}

		public void clearNotificationData()
		{
			notificationData = string.Empty;
			gcmNotificationData = string.Empty;
		}
	}
}
