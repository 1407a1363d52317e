// Stand-in for the Google Play services Java bindings (common api and games stats types) used by src/Com/Google/Android/Gms.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
		public int statusCode;
		public string statusMessage;

		public Status(int statusCode, string statusMessage)
		{
			this.statusCode = statusCode;
			this.statusMessage = statusMessage;
		}
	}

	// A result the service delivers later; no service runs here, so none ever arrives.
	public interface PendingResult<R>
	{
	}

	// No Google Play services on this platform: a client never connects.
	public class GoogleApiClient
	{
		public bool isConnected()
		{
			return false;
		}
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
