/// <summary>
/// A tile address on the world map: kingdom (K) and the tile's column and row inside it (X, Y).
/// A value type, so a copy can be changed without touching the original.
/// </summary>
public struct Coordinate
{
    public long K;
    public long X;
    public long Y;

    public Coordinate(long k, long x, long y)
    {
        K = k;
        X = x;
        Y = y;
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}", K, X, Y);
    }
}
