/// <summary>
/// Gold reward that stores a long count but displays and returns it narrowed to int, formatted in
/// short thousands; it uses the same icon as the premium currency reward.
/// </summary>
public class GoldReward : QuestReward
{
	public readonly long value;
	public GoldReward(long goldCount)
	{
		value = goldCount;
	}

	public override void Claim()
	{
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		return "icon_currency_premium";
	}

	public override string GetRewardTypeName()
	{
		return "Gold";
	}

	public override string GetValueText()
	{
		return Utils.FormatShortThousands((int)value);
	}

	public override int GetValue()
	{
		return (int)value;
	}
}
