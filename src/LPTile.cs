/// <summary>
/// Link parameter naming a world map tile by kingdom, column and row; LinkerHub.LHGotoTile moves
/// the map to it.
/// </summary>
public class LPTile
{
    public long k;
    public long x;
    public long y;
}
