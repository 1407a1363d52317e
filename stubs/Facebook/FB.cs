// Stand-in for the Facebook SDK's FB entry point: Init, app activation and app events. Facebook is not
// reachable here: Init completes at once and activation and events go to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			Log("app activated (app index " + FacebookSettings.SelectedAppIndex + ")");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
		{
			Log("app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : string.Empty) + Describe(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
		{
			Log("purchase " + logPurchase + " " + currency + Describe(parameters));
		}

		/// <summary>
		/// Loads the platform's Facebook GameObject once started, then removes itself.
		/// </summary>
		internal abstract class CompiledFacebookLoader : MonoBehaviour
		{
			protected abstract FacebookGameObject FBGameObject { get; }

			public void Start()
			{
				FacebookGameObject fbGameObject = FBGameObject;
				Debug.Log("[FB] loaded " + fbGameObject.GetType().Name);
				Object.Destroy(this);
			}
		}

		/// <summary>
		/// As the SDK does, a call before Init is refused.
		/// </summary>
		static void Log(string message)
		{
			if (!IsInitialized)
			{
				Debug.LogWarning("[FB] FB.Init() has not been called: " + message + " dropped");
				return;
			}
			Debug.Log("[FB] " + message);
		}

		static string Describe(Dictionary<string, object> parameters)
		{
			if (parameters == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> item in parameters)
			{
				sb.Append(' ').Append(item.Key).Append('=').Append(item.Value);
			}
			return sb.ToString();
		}
	}
}
