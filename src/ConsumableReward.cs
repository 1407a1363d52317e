/// <summary>
/// Wraps a consumable item, looked up by its ID, together with a count. It exposes the item's image
/// path, localized name and count for reward displays. Claiming it does nothing, so isCollected
/// stays false.
/// </summary>
public class ConsumableReward : QuestReward
{
	public readonly ItemStaticInfo consumableItem;
	public int value;
	public ConsumableReward(long consumablePHPID, int inValue)
	{
		consumableItem = ConfigManager.inst.DB_Items.GetItem(consumablePHPID);
		value = inValue;
	}

	public override void Claim()
	{

	}

	public override string GetRewardIconName()
	{
		var tmpItem = ConfigManager.inst.DB_Items.GetItem(consumableItem.internalId);
		string path = tmpItem.ImagePath;
		return path;
	}

	public override string GetRewardTypeName()
	{
		return I2.Loc.ScriptLocalization.Get(consumableItem.Loc_Name_Id, true);
	}

	public override int GetValue()
	{
		return value;
	}

	public override string GetValueText()
	{
		return value.ToString();
	}
}
