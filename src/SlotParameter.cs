/// <summary>
/// What a slot of the alliance war list is set up with besides the id it shows; each kind of slot
/// takes its own kind of parameter.
/// </summary>
public class SlotParameter
{
}
