using System;
using DB;
using UnityEngine;

/// <summary>
/// The equipment requests of the hero's and the dragon knight's bags (wear, swap, combine scroll
/// fragments) and what the forge screens ask about: the free forge queue, forged gear waiting to
/// be collected, the item worn in a slot and the name colour of a quality.
/// </summary>
public class EquipmentManager
{
	private static EquipmentManager _instance;

	public static EquipmentManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new EquipmentManager();
			return _instance;
		}
	}

	/// <summary>
	/// Name colours by quality, from quality 0 (white) upwards.
	/// </summary>
	private static readonly uint[] QUALITY_COLORS = { 0xFFFFFF, 0x5BC236, 0x3CA0F0, 0xB45AF0, 0xF0A028, 0xF04040 };

	/// <summary>
	/// 1 while the bag's forge queue is free, 0 while a forge job (finished or not) holds it.
	/// </summary>
	public int GetOwnForgeQueue(BagType bagType)
	{
		return JobManager.Instance.GetSingleJobByClass(ForgeJob(bagType)) == null ? 1 : 0;
	}

	/// <summary>
	/// Whether the bag's forge job has finished and its equipment is still to be collected.
	/// </summary>
	public bool HasUnCollectedEquipment(BagType bagType)
	{
		JobHandle job = JobManager.Instance.GetSingleJobByClass(ForgeJob(bagType));
		return job != null && job.IsFinished();
	}

	/// <summary>
	/// The bag item id worn in the slot of that equipment type; 0 when the slot is empty.
	/// </summary>
	public long GetEquippedItemID(BagType bagType, HeroItemType type)
	{
		if (bagType == BagType.DragonKnight)
		{
			if (PlayerData.inst.dragonKnightData == null)
				return 0;
			return PlayerData.inst.dragonKnightData.equipments.GetSlotEquipID((int)type);
		}
		return PlayerData.inst.heroData.equipments.GetSlotEquipID((int)type);
	}

	public void Equip(BagType bagType, long itemId, Action<bool, object> callback)
	{
		RequestManager.inst.SendRequest(bagType == BagType.DragonKnight ? "dragonKnight:equip" : ServerConst.str_hero_method_equip, Utils.Hash("item_id", itemId), callback, true);
	}

	/// <summary>
	/// Takes off the worn item oldItemId and wears newItemId in its place.
	/// </summary>
	public void ReplaceEquipment(BagType bagType, long oldItemId, long newItemId, Action<bool, object> callback)
	{
		RequestManager.inst.SendRequest(bagType == BagType.DragonKnight ? "dragonKnight:replaceEquipment" : ServerConst.str_hero_method_replaceEquipment, Utils.Hash("old_item_id", oldItemId, "new_item_id", newItemId), callback, true);
	}

	/// <summary>
	/// Raises the piece itemId one enhance level; the reply's data holds the enhanced piece.
	/// </summary>
	public void Enhance(BagType bagType, long itemId, Action<bool, object> callback)
	{
		RequestManager.inst.SendRequest(bagType == BagType.DragonKnight ? "dragonKnight:enhance" : ServerConst.str_blacksmith_method_enhance, Utils.Hash("item_id", itemId), callback, true);
	}

	/// <summary>
	/// Forges the equipment of the scroll scrollId (sent as the scroll's item); the scroll, steel
	/// and materials are spent by the server and the reply's "item_id" names the new piece.
	/// </summary>
	public void Forge(BagType bagType, long scrollId, Action<bool, object> callback)
	{
		long itemId = ConfigManager.inst.GetEquipmentScroll(bagType).GetData(scrollId).itemID;
		RequestManager.inst.SendRequest(bagType == BagType.DragonKnight ? "dragonKnight:forgeEquipment" : ServerConst.str_blacksmith_method_combineEquip, Utils.Hash(ServerConst.str_blacksmith_param_item_id, itemId), callback, true);
	}

	/// <summary>
	/// Combines count scrolls out of the fragment chipId (sent as the fragment's item); the reply
	/// names the new scroll in "item_property_id".
	/// </summary>
	public void CombinScroll(BagType bagType, long chipId, int count, Action<bool, object> callback)
	{
		long itemId = ConfigManager.inst.GetEquipmentScrollChip(bagType).GetData(chipId).itemID;
		RequestManager.inst.SendRequest(bagType == BagType.DragonKnight ? "dragonKnight:combineScroll" : ServerConst.str_class_blacksmith + ":" + ServerConst.str_method_combine, Utils.Hash(ServerConst.str_blacksmith_param_item_id, itemId, "quantity", count), callback, true);
	}

	/// <summary>
	/// Colours the label by quality; qualities above the table use its last colour.
	/// </summary>
	public void ConfigQualityLabelWithColor(UILabel label, int quality)
	{
		int index = Mathf.Clamp(quality, 0, QUALITY_COLORS.Length - 1);
		label.color = Utils.GetColorFromHex(QUALITY_COLORS[index]);
	}

	private static JobEvent ForgeJob(BagType bagType)
	{
		return bagType == BagType.DragonKnight ? JobEvent.JOB_DK_FORGE : JobEvent.JOB_FORGE;
	}
}
