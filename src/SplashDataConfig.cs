/// <summary>
/// The loading phases, in boot order, with where the splash bar ends for each and the tip it shows.
/// </summary>
public static class SplashDataConfig
{
	public enum Phase
	{
		ClientVersion,
		SetupSDK,
		ConfigFileVersion,
		BunldeInfoVersion,
		LoadBundles,
		LoadConfigFiles,
		Prelogin,
		LoadUserData,
		ConnectRTM,
		LoadPreUI,
		PreOpenUpdate,
		OTAUpdate
	}

	/// <summary>How many bundles are cached at once.</summary>
	public const int CACHE_BUNDLE_COUT_FRAME = 4;

	static readonly float[] values = { 0.05f, 0.1f, 0.15f, 0.2f, 0.35f, 0.5f, 0.55f, 0.7f, 0.8f, 0.85f, 0.95f, 1f };

	/// <summary>The bar's value, from 0 to 1, when the phase is done.</summary>
	public static float GetValue(Phase phase)
	{
		return values[(int)phase];
	}

	public static string GetTipFromPhaseKey(Phase phase)
	{
		return I2.Loc.ScriptLocalization.Get("loading_tip_" + phase.ToString().ToLowerInvariant());
	}
}
