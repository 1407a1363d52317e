/// <summary>
/// Two barracks display states, ZERO as 0 and ONE as 1.
/// </summary>
public enum BarracksDisplayState
{
    ZERO,
    ONE,
}
