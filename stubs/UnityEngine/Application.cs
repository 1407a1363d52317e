// Stand-in for Unity's Application: paths under a folder of this machine (GAME_DATA_DIR, else the
// user's local application data), the platform, frame rate, log event and Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static int targetFrameRate = 30;
		public static bool runInBackground;
		/// <summary>
		/// Settable here and defaulting to Android; in Unity it is a read-only property.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		/// <summary>
		/// Here this is fixed at false and isPlaying at true, while Unity reports the real editor
		/// and play state.
		/// </summary>
		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static string version = "1.0.0";
		public static string identifier = "com.game.client";
		public static string productName = "Game";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-client");
				return root;
			}
		}

		static string Dir(string name)
		{
			string path = Path.Combine(Root, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath
		{
			get { return Dir("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Dir("cache"); }
		}

		public static string dataPath
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}

		/// <summary>
		/// Only logs the address, whereas Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(condition, stackTrace, type);
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
