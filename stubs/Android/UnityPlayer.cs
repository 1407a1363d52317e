// Stand-in for the Java side of the app on Android (reached through the engine's AndroidJavaObject
// bridge): Unity's player class, whose currentActivity is the app's launcher activity, and whose
// UnitySendMessage hands a plug-in's answer to a method of a named GameObject on the next frame.
// The activity keeps the data of the notification the app was opened from (none here: no
// notification is tapped on this machine) until the game clears it, and runs what is posted to its
// UI thread at once (there is one thread here). An activity it is asked to start for viewing an
// address opens that address.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		public static void UnitySendMessage(string gameObject, string method, string message)
		{
			SendMessageRunner.Post(gameObject, method, message);
		}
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

		public void runOnUiThread(AndroidJavaRunnable runnable)
		{
			runnable();
		}

		public string getPackageName()
		{
			return Application.identifier;
		}

		/// <summary>A view intent opens its address; the app starts no other activity.</summary>
		public void startActivity(android.content.Intent intent)
		{
			if (intent.action == android.content.Intent.ACTION_VIEW)
				Application.OpenURL(intent.data.ToString());
		}
	}

	/// <summary>Delivers the UnitySendMessage calls from Update, a frame after they were made.</summary>
	internal class SendMessageRunner : MonoBehaviour
	{
		static SendMessageRunner _instance;
		readonly Queue<string[]> _pending = new Queue<string[]>();

		public static void Post(string gameObject, string method, string message)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("UnitySendMessage");
				Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<SendMessageRunner>();
			}
			_instance._pending.Enqueue(new[] { gameObject, method, message });
		}

		void Update()
		{
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
			{
				string[] call = _pending.Dequeue();
				GameObject target = GameObject.Find(call[0]);
				if (target != null)
					target.SendMessage(call[1], call[2], SendMessageOptions.DontRequireReceiver);
				else
					Debug.LogWarning("UnitySendMessage: no GameObject " + call[0]);
			}
		}
	}
}
