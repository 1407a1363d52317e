// Stand-in for the Facebook SDK's plugin GameObject, its component factory and the web canvas
// implementation. Facebook is not reachable here: the canvas answers each callback by logging it.
using UnityEngine;

namespace Facebook.Unity
{
	internal interface IFacebookCallbackHandler
	{
		void OnInitComplete(string message);

		void OnLoginComplete(string message);

		void OnLogoutComplete(string message);
	}

	/// <summary>
	/// Receives the platform's messages and hands them to the Facebook implementation.
	/// </summary>
	internal abstract class FacebookGameObject : MonoBehaviour
	{
		public IFacebookCallbackHandler Facebook { get; set; }

		public void OnInitComplete(string message)
		{
			Facebook.OnInitComplete(message);
		}

		public void OnLoginComplete(string message)
		{
			Facebook.OnLoginComplete(message);
		}

		public void OnLogoutComplete(string message)
		{
			Facebook.OnLogoutComplete(message);
		}
	}

	/// <summary>
	/// Components of the one plugin GameObject, which lives across scenes.
	/// </summary>
	internal static class ComponentFactory
	{
		public const string GameObjectName = "UnityFacebookSDKPlugin";

		private static GameObject facebookGameObject;

		public enum IfNotExist
		{
			AddNew,
			ReturnNull
		}

		public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
		{
			if (facebookGameObject == null)
			{
				facebookGameObject = new GameObject(GameObjectName);
				Object.DontDestroyOnLoad(facebookGameObject);
			}
			T component = facebookGameObject.GetComponent<T>();
			if (component == null && ifNotExist == IfNotExist.AddNew)
			{
				component = facebookGameObject.AddComponent<T>();
			}
			return component;
		}
	}
}

namespace Facebook.Unity.Canvas
{
	internal class CanvasFacebookGameObject : FacebookGameObject
	{
	}

	internal class CanvasFacebook : IFacebookCallbackHandler
	{
		public void OnInitComplete(string message)
		{
			Debug.Log("[FB] canvas init: " + message);
		}

		public void OnLoginComplete(string message)
		{
			Debug.Log("[FB] canvas login: " + message);
		}

		public void OnLogoutComplete(string message)
		{
			Debug.Log("[FB] canvas logout: " + message);
		}
	}
}
