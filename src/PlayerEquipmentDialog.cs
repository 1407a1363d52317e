using UI;

/// <summary>
/// The equipment screen of one slot: opened with the slot's equipment type and the bag
/// (hero or dragon knight) it belongs to.
/// </summary>
public class PlayerEquipmentDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public HeroItemType equipmentType;
		public BagType bagType;
	}
}
