/// <summary>
/// The categories of alliance buildings, as the type column of the alliance building table
/// numbers them.
/// </summary>
public enum AllianceBuilding_type
{
    Fortress = 0,
    Turret = 1,
    Warehouse = 2,
    Farm = 3,
    Sawmill = 4,
    Mine = 5,
    Hourse = 6,
    Portal = 7,
    Hospital = 8,
    Valhalla = 9,
    Temple = 10
}
