// Stand-in for the publisher's Android notification service (a Java class reached through the
// engine's AndroidJavaObject bridge): it keeps the local notifications the game schedules, each with
// a request code, until they are cleared. Nothing is shown on this machine; each one is logged.
using System;
using System.Collections.Generic;

namespace com.ixnelix.notification
{
	public class NotificationServiceBridge
	{
		public class Alarm
		{
			public int requestCode;
			public string name, title, message, data, sound;
			public DateTime due;
		}

		/// <summary>The request code of the latest notification scheduled.</summary>
		public static int REQUEST_CODE;

		/// <summary>The notifications scheduled and not cleared, by every bridge.</summary>
		public static readonly List<Alarm> Scheduled = new List<Alarm>();

		public void startNotificationSerivce()
		{
			UnityEngine.Debug.Log("NotificationServiceBridge: service started");
		}

		public void sendNotification(string name, string title, string message, string data, string sound, int seconds)
		{
			Alarm alarm = new Alarm { requestCode = ++REQUEST_CODE, name = name, title = title, message = message, data = data, sound = sound, due = DateTime.Now.AddSeconds(seconds) };
			lock (Scheduled)
				Scheduled.Add(alarm);
			UnityEngine.Debug.Log("NotificationServiceBridge: notification " + alarm.requestCode + " in " + seconds + " s: " + message);
		}

		/// <summary>Clears the notifications scheduled up to the request code.</summary>
		public void clearAllNotificationAlarm(int requestCode)
		{
			lock (Scheduled)
				Scheduled.RemoveAll(a => a.requestCode <= requestCode);
		}

		public void clearAllNotificationAlarm()
		{
			lock (Scheduled)
				Scheduled.Clear();
		}
	}
}
