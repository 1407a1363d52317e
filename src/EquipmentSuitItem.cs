using System.Collections.Generic;
using System.Text;
using DB;
using UnityEngine;

/// <summary>
/// The set bonus row of an equipment piece: every step of its suit group, the steps the worn
/// pieces reach in the reached colour, the others greyed.
/// </summary>
public class EquipmentSuitItem : MonoBehaviour
{
	private const string REACHED_COLOR = "[5BC236]";
	private const string NOT_REACHED_COLOR = "[808080]";

	public UILabel title;
	public UILabel content;

	/// <summary>
	/// Counts the pieces of the group the player uid wears. A given piece that is not worn is
	/// counted in place of the worn piece of its slot, so the row shows the bonus with it on.
	/// </summary>
	public void SetData(long uid, BagType bagType, int suitGroup, InventoryItemData inventoryItemData = null)
	{
		List<InventoryItemData> worn = DBManager.inst.GetInventory(bagType).GetEquippedItems(uid);
		if (inventoryItemData != null && !inventoryItemData.isEquipped && inventoryItemData.equipment != null)
		{
			HeroItemType slot = inventoryItemData.equipment.type;
			worn.RemoveAll(item => item.equipment != null && item.equipment.type == slot);
			worn.Add(inventoryItemData);
		}

		List<int> levels = new List<int>();
		for (int i = 0; i < worn.Count; i++)
		{
			if (worn[i].equipment != null && worn[i].equipment.suitGroup == suitGroup)
				levels.Add(worn[i].enhanced);
		}

		List<ConfigEquipmentSuitEnhanceInfo> steps = ConfigManager.inst.GetEquipmentSuitEnhance(bagType).GetDataBySuitGroup(suitGroup);
		if (steps.Count > 0)
			title.text = steps[0].LocName;

		StringBuilder text = new StringBuilder();
		for (int i = 0; i < steps.Count; i++)
		{
			if (i > 0)
				text.Append('\n');
			text.Append(steps[i].IsReached(levels) ? REACHED_COLOR : NOT_REACHED_COLOR);
			text.Append(EquipmentSuitItem.DescribeStep(steps[i]));
			text.Append("[-]");
		}
		content.supportEncoding = true;
		content.text = text.ToString();
	}

	/// <summary>
	/// "(count) +enhance: benefit value, ...", e.g. "(3) +5: Troop Attack +5%".
	/// </summary>
	public static string DescribeStep(ConfigEquipmentSuitEnhanceInfo step)
	{
		StringBuilder text = new StringBuilder();
		text.Append('(').Append(step.equipmentCount).Append(')');
		if (step.enhanceLevel > 0)
			text.Append(" +").Append(step.enhanceLevel);
		text.Append(": ");
		List<Benefits.BenefitValuePair> pairs = step.benefits.GetBenefitsPairs(true);
		for (int i = 0; i < pairs.Count; i++)
		{
			PropertyDefinition property = pairs[i].propertyDefinition;
			if (property == null)
				continue;
			if (i > 0)
				text.Append(", ");
			text.Append(property.Name).Append(' ').Append(property.ConvertToDisplayString(pairs[i].value, true));
		}
		return text.ToString();
	}
}
