// Stand-in for Firebase Analytics: there is no Firebase project here; while collection is enabled the
// user id and the events go to the log.
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLogin = "login";

		static bool _collectionEnabled;
		static string _userId;

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			_collectionEnabled = enabled;
		}

		public static void SetUserId(string userId)
		{
			_userId = userId;
		}

		public static void LogEvent(string name)
		{
			LogEvent(name, new Parameter[0]);
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (!_collectionEnabled)
			{
				return;
			}
			StringBuilder sb = new StringBuilder("[FirebaseAnalytics] ");
			sb.Append(name).Append(" user ").Append(_userId);
			for (int i = 0; i < parameters.Length; i++)
			{
				sb.Append(' ').Append(parameters[i].Name).Append('=').Append(parameters[i].Value);
			}
			Debug.Log(sb.ToString());
		}
	}
}
