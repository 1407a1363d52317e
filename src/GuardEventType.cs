/// <summary>
/// The animation events a guard's clips fire (by name, through GuardEventReceiver.OnAnimation);
/// a stage of a guard skill script names one of them in its "Event" key.
/// </summary>
public enum GuardEventType
{
    Unknown,
    AttackHit,
    SpellHit,
    SpellEnd,
}
