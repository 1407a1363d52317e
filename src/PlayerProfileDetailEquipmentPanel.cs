using DB;
using UnityEngine;

/// <summary>
/// The equipment a player's hero wears, on the player's profile: one slot per piece
/// (HeroItemType ARMOR to RING), each showing the worn item's icon and quality, or empty.
/// </summary>
public class PlayerProfileDetailEquipmentPanel : MonoBehaviour
{
	/// <summary>One slot of the panel.</summary>
	[System.Serializable]
	public class Slot
	{
		public HeroItemType equipmentType;
		public UITexture itemIcon;
		public UITexture itemQuality;
		public GameObject equipped;
		public GameObject unequipped;
	}

	public Slot[] slots;

	/// <summary>Shows what the hero of user wears.</summary>
	public void SetData(UserData user)
	{
		HeroData hero = DBManager.inst.DB_hero.Get(user.uid);
		InventoryDB inventory = DBManager.inst.GetInventory(BagType.Hero);
		for (int i = 0; i < slots.Length; i++)
		{
			Slot slot = slots[i];
			InventoryItemData item = null;
			if (hero != null)
			{
				long itemEquipId = hero.equipments.GetSlotEquipID((int)slot.equipmentType);
				item = inventory.GetByItemID(user.uid, itemEquipId);
			}
			slot.equipped.SetActive(item != null);
			slot.unequipped.SetActive(item == null);
			if (item != null)
			{
				BuilderFactory.Instance.HandyBuild(slot.itemIcon, item.equipment.ImagePath, null);
				BuilderFactory.Instance.HandyBuild(slot.itemQuality, item.equipment.QualityImagePath, null);
			}
		}
	}
}
