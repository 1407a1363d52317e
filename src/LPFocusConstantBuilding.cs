/// <summary>
/// Link parameter naming a building of the city by its type (e.g. "reception"), as pushes send it;
/// LinkerHub.LHFocusConstantBuilding shows the city at it.
/// </summary>
public class LPFocusConstantBuilding
{
    public string buildingType;
}
