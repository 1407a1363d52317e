/// <summary>
/// A skill effect event; its Type is the event kind a SkillEffectEventHandler receives.
/// </summary>
public class SkillEffectEvent
{
	public enum Type
	{
	}
}
