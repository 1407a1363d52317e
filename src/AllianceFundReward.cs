/// <summary>
/// Alliance fund given by a quest; claiming only marks it collected.
/// </summary>
public class AllianceFundReward : QuestReward
{
	public readonly int value;

	public AllianceFundReward(int inValue)
	{
		value = inValue;
	}

	public override string GetRewardIconName()
	{
		return "Texture/Alliance/alliance_fund";
	}

	public override string GetRewardTypeName()
	{
		return Utils.XLAT("id_fund");
	}

	public override int GetValue()
	{
		return value;
	}

	public override string GetValueText()
	{
		return Utils.FormatShortThousands(value);
	}
}
