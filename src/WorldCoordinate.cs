/// <summary>
/// A tile address on the whole world map, counted across kingdoms: a kingdom's place in the world
/// and the tile's place in the kingdom together give one column (X) and row (Y). A value type.
/// </summary>
public struct WorldCoordinate
{
    public int X;
    public int Y;

    public WorldCoordinate(int x, int y)
    {
        X = x;
        Y = y;
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}", X, Y);
    }
}
