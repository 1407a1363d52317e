/// <summary>
/// Experience reward: the amount is returned by GetValue and shown through activeValue, the icon
/// path is built from the UI text folder, and the label is localized.
/// </summary>
public class ExperienceReward : QuestReward
{
	public readonly int exp;

	public ExperienceReward(int inExp)
	{
		exp = inExp;
	}

	public int activeValue
	{
		get { return exp; }
	}

	public override int GetValue()
	{
		return exp;
	}

	public override void Claim()
	{
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		var path = Utils.GetUITextPath() + "player_profile_xp";
		return path;
	}

	public override string GetRewardTypeName()
	{
		return I2.Loc.ScriptLocalization.Get("xp_name", true);
	}

	public override string GetValueText()
	{
		return activeValue.ToString();
	}
}
