/// <summary>
/// Holds one compile-time boolean constant, set to false.
/// </summary>
public class FunctionSwitch
{
    public const bool XXXSwitch = false;
}
