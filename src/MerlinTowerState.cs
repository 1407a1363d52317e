/// <summary>
/// Two tower states with explicit codes: Opened is 0 and Unopened is 1.
/// </summary>
public enum MerlinTowerState
{
    Opened = 0,
    Unopened = 1
}
