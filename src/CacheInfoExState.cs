/// <summary>
/// States a cache entry can be in: NotReady, Loading or Ready.
/// </summary>
public enum CacheInfoExState
{
    NotReady,
    Loading,
    Ready
}
