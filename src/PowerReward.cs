/// <summary>
/// Power reward: claiming publishes the power increase event with the amount before marking itself
/// collected, and the amount is shown in short thousands next to a fist icon.
/// </summary>
public class PowerReward : QuestReward
{
	public readonly int power;
	public PowerReward(int inPower)
	{
		power = inPower;
	}

	public override void Claim()
	{
		GameEngine.Instance.events.Publish_onPowerIncreased(power);
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		return "icon_fist";
	}

	public override string GetRewardTypeName()
	{
		return "Power";
	}

	public override int GetValue()
	{
		return power;
	}

	public override string GetValueText()
	{
		return Utils.FormatShortThousands(power);
	}
}
