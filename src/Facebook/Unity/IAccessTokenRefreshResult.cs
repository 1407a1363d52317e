/*
 * Adds the refreshed AccessToken to the members shared through IResult.
 */
namespace Facebook.Unity
{
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
