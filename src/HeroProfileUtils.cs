/// <summary>
/// Marker for hero profile content the player has not looked at yet, kept per player.
/// </summary>
public static class HeroProfileUtils
{
	private const string NEW_HERO_PROFILE_KEY = "NEW_HERO_PROFILE";

	public static bool HasNewHeroProfile()
	{
		return PlayerPrefsEx.GetIntByUid(NEW_HERO_PROFILE_KEY, 0) != 0;
	}

	/// <summary>Set when new profile content arrives, cleared when the player has seen it.</summary>
	public static void SetNewHeroProfile(bool hasNew)
	{
		PlayerPrefsEx.SetIntByUid(NEW_HERO_PROFILE_KEY, hasNew ? 1 : 0);
	}
}
