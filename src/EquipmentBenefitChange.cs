using System.Collections.Generic;
using System.Text;
using DB;

/// <summary>
/// What putting on a piece of equipment (in place of the worn one, or in an empty slot) changes:
/// the benefits gained and lost and the set bonus step gained and lost. See
/// Utils.GetEquipmentBenefitChangedInfo and UIManager.ShowEquipmentSuitBenefitChangeTip.
/// </summary>
public static class EquipmentBenefitChange
{
	private const string ADDED_COLOR = "[5BC236]";
	private const string REMOVED_COLOR = "[FF0000]";

	/// <summary>
	/// Compares the pieces' benefits by property: a property the new piece gives more of is added
	/// (by the difference), one it gives less of is removed (by the difference, as a positive
	/// value). oldItem is null for an empty slot. The set bonus steps are read from the player's
	/// worn pieces before and after the swap, first for the new piece's suit, then the old one's.
	/// </summary>
	public static void Compute(BagType bagType, InventoryItemData newItem, InventoryItemData oldItem,
		out List<Benefits.BenefitValuePair> allRemoved, out List<Benefits.BenefitValuePair> allAdded,
		out ConfigEquipmentSuitEnhanceInfo addSuitEnhance, out ConfigEquipmentSuitEnhanceInfo delSuitEnhance)
	{
		allRemoved = new List<Benefits.BenefitValuePair>();
		allAdded = new List<Benefits.BenefitValuePair>();
		addSuitEnhance = null;
		delSuitEnhance = null;

		Dictionary<int, float> delta = new Dictionary<int, float>();
		List<int> order = new List<int>();
		AddBenefits(bagType, newItem, 1, delta, order);
		AddBenefits(bagType, oldItem, -1, delta, order);
		for (int i = 0; i < order.Count; i++)
		{
			float value = delta[order[i]];
			if (value > 0)
				allAdded.Add(new Benefits.BenefitValuePair(order[i], value));
			else if (value < 0)
				allRemoved.Add(new Benefits.BenefitValuePair(order[i], -value));
		}

		List<InventoryItemData> before = DBManager.inst.GetInventory(bagType).GetMyEquippedItems();
		List<InventoryItemData> after = new List<InventoryItemData>(before);
		if (oldItem != null)
			after.RemoveAll(item => item.itemId == oldItem.itemId);
		if (newItem != null && !after.Exists(item => item.itemId == newItem.itemId))
			after.Add(newItem);

		ConfigEquipmentSuitEnhance suits = ConfigManager.inst.GetEquipmentSuitEnhance(bagType);
		List<int> groups = new List<int>();
		if (newItem != null && newItem.equipment != null && newItem.equipment.suitGroup != 0)
			groups.Add(newItem.equipment.suitGroup);
		if (oldItem != null && oldItem.equipment != null && oldItem.equipment.suitGroup != 0 && !groups.Contains(oldItem.equipment.suitGroup))
			groups.Add(oldItem.equipment.suitGroup);
		for (int i = 0; i < groups.Count; i++)
		{
			ConfigEquipmentSuitEnhanceInfo stepBefore = suits.GetReachedStep(groups[i], SuitLevels(before, groups[i]));
			ConfigEquipmentSuitEnhanceInfo stepAfter = suits.GetReachedStep(groups[i], SuitLevels(after, groups[i]));
			if (stepBefore == stepAfter)
				continue;
			if (stepAfter != null && addSuitEnhance == null)
				addSuitEnhance = stepAfter;
			if (stepBefore != null && delSuitEnhance == null)
				delSuitEnhance = stepBefore;
		}
	}

	/// <summary>
	/// One line per change: added benefits, removed benefits, the set bonus gained, the one lost.
	/// </summary>
	public static string Describe(List<Benefits.BenefitValuePair> allAdded, List<Benefits.BenefitValuePair> allRemoved,
		ConfigEquipmentSuitEnhanceInfo addSuitEnhance, ConfigEquipmentSuitEnhanceInfo delSuitEnhance)
	{
		List<string> lines = new List<string>();
		AddLines(lines, allAdded, ADDED_COLOR, 1);
		AddLines(lines, allRemoved, REMOVED_COLOR, -1);
		if (addSuitEnhance != null)
			lines.Add(ADDED_COLOR + addSuitEnhance.LocName + " " + EquipmentSuitItem.DescribeStep(addSuitEnhance) + "[-]");
		if (delSuitEnhance != null)
			lines.Add(REMOVED_COLOR + delSuitEnhance.LocName + " " + EquipmentSuitItem.DescribeStep(delSuitEnhance) + "[-]");
		return string.Join("\n", lines.ToArray());
	}

	private static void AddLines(List<string> lines, List<Benefits.BenefitValuePair> pairs, string color, int sign)
	{
		for (int i = 0; i < pairs.Count; i++)
		{
			PropertyDefinition property = pairs[i].propertyDefinition;
			if (property == null)
				continue;
			lines.Add(color + property.Name + " " + property.ConvertToDisplayString(sign * pairs[i].value, true) + "[-]");
		}
	}

	private static void AddBenefits(BagType bagType, InventoryItemData item, int sign, Dictionary<int, float> delta, List<int> order)
	{
		if (item == null)
			return;
		ConfigEquipmentPropertyInfo info = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(item.internalId, item.enhanced);
		if (info == null)
			return;
		List<Benefits.BenefitValuePair> pairs = info.benefits.GetBenefitsPairs(true);
		for (int i = 0; i < pairs.Count; i++)
		{
			float value;
			if (!delta.TryGetValue(pairs[i].internalID, out value))
				order.Add(pairs[i].internalID);
			delta[pairs[i].internalID] = value + sign * pairs[i].value;
		}
	}

	private static List<int> SuitLevels(List<InventoryItemData> worn, int suitGroup)
	{
		List<int> levels = new List<int>();
		for (int i = 0; i < worn.Count; i++)
		{
			if (worn[i].equipment != null && worn[i].equipment.suitGroup == suitGroup)
				levels.Add(worn[i].enhanced);
		}
		return levels;
	}
}
