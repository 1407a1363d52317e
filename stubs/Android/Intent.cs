// Stand-in for Android's android.net.Uri and android.content.Intent (reached through the engine's
// AndroidJavaObject bridge), as far as the game builds a view intent of an address; the launcher
// activity (UnityPlayer.cs) starts it by opening the address.
namespace android.net
{
	public class Uri
	{
		readonly string m_Text;

		Uri(string text)
		{
			m_Text = text;
		}

		public static Uri parse(string text)
		{
			return new Uri(text);
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}

namespace android.content
{
	public class Intent
	{
		public static readonly string ACTION_VIEW = "android.intent.action.VIEW";

		public readonly string action;
		public readonly android.net.Uri data;

		public Intent(string action, android.net.Uri data)
		{
			this.action = action;
			this.data = data;
		}
	}
}
