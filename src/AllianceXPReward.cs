/// <summary>
/// Alliance experience given by a quest; claiming only marks it collected.
/// </summary>
public class AllianceXPReward : QuestReward
{
	public readonly int value;

	public AllianceXPReward(int inValue)
	{
		value = inValue;
	}

	public override string GetRewardIconName()
	{
		return "Texture/Alliance/alliance_exp";
	}

	public override string GetRewardTypeName()
	{
		return Utils.XLAT("id_alliance_xp");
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
