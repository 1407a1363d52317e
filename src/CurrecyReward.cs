/// <summary>
/// Premium currency reward holding a fixed amount; it shows a fixed icon and an unlocalized label,
/// and claiming only marks it collected.
/// </summary>
public class CurrecyReward : QuestReward
{
	private readonly int value;

	public CurrecyReward(int inValue)
	{
		value = inValue;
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
		return "Premium Currency";
	}

	public override string GetValueText()
	{
		return value.ToString();
	}
}
