/*
 * Parameterless void delegate, named for an initialization callback.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
