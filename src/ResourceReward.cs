/// <summary>
/// Resource reward for a city resource type; the constructor looks up a display entry keyed by the
/// type's lowercase name, and the icon and name come from that entry while the amount is shown in
/// short thousands.
/// </summary>
public class ResourceReward : QuestReward
{
	public readonly CityManager.ResourceTypes type;
	public readonly int value;
	LookupInfo _resource;

	public ResourceReward(CityManager.ResourceTypes type, int value)
	{
		this.type = type;
		this.value = value;
		if (ConfigManager.inst.DB_Lookup.Contains(type.ToString().ToLower()))
		{
			_resource = ConfigManager.inst.DB_Lookup[type.ToString().ToLower()];
		}
	}

	public override void Claim()
	{
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		return _resource.Image;
	}

	public override string GetRewardTypeName()
	{
		return _resource.Name;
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
