/// <summary>
/// The alliance building a rally is aimed at: which kind, its id and where it stands.
/// </summary>
public class RallyBuildingData
{
    public enum DataType
    {
        Fortress,
        Temple
    }

    public DataType Type;
    public long ID;
    public Coordinate Location;

    public RallyBuildingData(DataType type, long id, Coordinate location)
    {
        Type = type;
        ID = id;
        Location = location;
    }
}
