/// <summary>
/// The parameter of a slot showing a march that stays at its target.
/// </summary>
public class StaySlotParameter : SlotParameter
{
}
