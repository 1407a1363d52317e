using System;

/// <summary>
/// A bonus effect. ConditionType is a bit mask of the situations a bonus applies in; a value
/// with every bit set (all) asks for bonuses whatever their condition.
/// </summary>
public class Effect
{
	[Flags]
	public enum ConditionType
	{
		all = ~0
	}
}
