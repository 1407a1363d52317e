/// <summary>
/// Alliance honor given by a quest; claiming only marks it collected.
/// </summary>
public class AllianceHonourReward : QuestReward
{
	public readonly int value;

	public AllianceHonourReward(int inValue)
	{
		value = inValue;
	}

	public override string GetRewardIconName()
	{
		return "Texture/Alliance/alliance_honor";
	}

	public override string GetRewardTypeName()
	{
		return Utils.XLAT("id_honor");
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
