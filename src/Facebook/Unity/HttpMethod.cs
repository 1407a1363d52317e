/*
 * HTTP verbs GET, POST and DELETE, implicitly numbered 0 to 2.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
