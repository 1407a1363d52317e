namespace Com.Google.Android.Gms.Games.Stats {

	using Com.Google.Android.Gms.Common.Api;

    // Declaration: Com.Google.Android.Gms.Games.Stats.Stats
    public interface Stats {

		// Not generating fields
		// Not generating event addons
		// Not generating event removers

		// JNIHelper: Not generating method com.google.android.gms.common.api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> LoadPlayerStats(com.google.android.gms.common.api.GoogleApiClient arg_GoogleApiClient_1, System.Boolean arg_Boolean_2)

		// Not generating delegate-based methods

		// Not generating generic static methods

		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }



	// Declaration: Com.Google.Android.Gms.Games.Stats.Stats.LoadPlayerStatsResult
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result {

		// Not generating fields
		// Not generating event addons
		// Not generating event removers

		// JNIHelper: Not generating method com.google.android.gms.games.stats.PlayerStats GetPlayerStats()

		// Not generating delegate-based methods

		// Not generating generic static methods

		PlayerStats getPlayerStats ();
	}
}
