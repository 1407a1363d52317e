/// <summary>
/// Equipment reward looked up by ID in the hero equipment table; the icon is the equipment's asset
/// file name, or "Weapon" when that is null or empty, and there is no value text.
/// </summary>
public class ItemReward : QuestReward
{
	public readonly Hero_EquipmentData item;

	public ItemReward(int itemPHPID)
	{
		item = ConfigManager.inst.DB_Hero_Equipment.GetData(itemPHPID);
	}

	public override void Claim()
	{
		base.Claim();
	}

	public override string GetRewardIconName()
	{
		if (!string.IsNullOrEmpty(item.Asset_Filename))
		{
			return item.Asset_Filename;
		}
		return "Weapon";
	}

	public override string GetRewardTypeName()
	{
		return item.Name;
	}

	public override string GetValueText()
	{
		return string.Empty;
	}
}
