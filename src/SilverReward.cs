/*
 * Silver reward that stores a long count: the text uses the long-aware short-thousands helper,
 * GetValue narrows the count to int, and the label is localized.
 */
using UnityEngine;

public class SilverReward : QuestReward
{
	public readonly long value;
	public SilverReward(long siliverCount)
	{
		value = siliverCount;
	}

	public override void Claim()
	{
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		return "silver_icon";
	}

	public override string GetRewardTypeName()
	{
		return I2.Loc.ScriptLocalization.Get("id_silver", true);
	}

	public override string GetValueText()
	{
		return Utils.FormatShortThousandsLong(value);
	}

	public override int GetValue()
	{
		return (int)value;
	}
}
