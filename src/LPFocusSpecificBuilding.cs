/// <summary>
/// Link parameter naming one building of the city by its id, with its type, as local notifications
/// send it; LinkerHub.LHFocusSpecificBuilding shows the city at it.
/// </summary>
public class LPFocusSpecificBuilding
{
    public long id;
    public string buildingType;
}
