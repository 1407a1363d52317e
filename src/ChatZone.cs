/// <summary>
/// Chat zones 0 to 3; ZONE_KINGDOM equals ZONE_MINIMUM and ZONE_COUNT is 4.
/// </summary>
public enum ChatZone
{
    ZONE_MINIMUM = 0,

    ZONE_KINGDOM = ZONE_MINIMUM,
    ZONE_ALLIANCE = 1,
    ZONE_PRIVATE = 2,
    ZONE_SYSTEM = 3,
    ZONE_COUNT = 4,
};
