/// <summary>
/// Hero card helpers.
/// </summary>
public static class HeroCardUtils
{
	/// <summary>
	/// Called by the boot. The client code shows no server action that loads hero card data, so
	/// there is nothing to load here.
	/// </summary>
	public static void LoadHeroCardDataByLoader()
	{
	}
}
