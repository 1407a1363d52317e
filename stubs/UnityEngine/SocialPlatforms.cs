// Stand-in for the engine's UnityEngine.SocialPlatforms namespace (platform leaderboards and
// achievements). The game's code imports it without using any of its types yet; a namespace of a
// referenced assembly exists only through a type, so it holds the scope of a leaderboard query.
namespace UnityEngine.SocialPlatforms
{
	public enum UserScope
	{
		Global = 0,
		FriendsOnly = 1
	}
}
