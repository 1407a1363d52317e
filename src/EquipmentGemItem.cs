using System.Collections.Generic;
using DB;
using UnityEngine;
using UI;

/// <summary>
/// The gem row of an equipment piece: one socket per entry of the piece's gem slots, showing the
/// gem in it or an empty socket. On the player's own piece a socket can be pressed: an empty one
/// opens the gem list to socket a gem, a filled one the popup to take the gem out.
/// </summary>
public class EquipmentGemItem : MonoBehaviour
{
	public UIGrid grid;
	/// <summary>A socket with a gem; carries an EquipmentGemComponent.</summary>
	public GameObject gemTemplate;
	/// <summary>An empty socket.</summary>
	public GameObject emptyTemplate;

	private BagType bagType;
	private InventoryItemData inventoryData;
	private bool editable;
	private UIScrollView scrollView;
	private List<GameObject> sockets = new List<GameObject>();

	/// <summary>
	/// The empty sockets of the equipment the scroll forges; the sockets take part in dragging
	/// scrollView.
	/// </summary>
	public void SetData(BagType bagType, ConfigEquipmentScrollInfo scrollInfo, UIScrollView scrollView)
	{
		this.scrollView = scrollView;
		SetData(bagType, scrollInfo.equipmenID);
	}

	/// <summary>
	/// The sockets of a piece not in the inventory: all of them empty.
	/// </summary>
	public void SetData(BagType bagType, long equipmentInternalId)
	{
		this.bagType = bagType;
		inventoryData = null;
		editable = false;
		Draw(ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentInternalId));
	}

	/// <summary>
	/// The sockets of a piece in the inventory, with the gems in them; editable lets the sockets
	/// be pressed.
	/// </summary>
	public void SetData(InventoryItemData inventoryData, bool editable)
	{
		bagType = inventoryData.bagType;
		this.inventoryData = inventoryData;
		this.editable = editable;
		Draw(inventoryData.equipment);
	}

	private GemConstant.SlotType SlotType
	{
		get { return bagType == BagType.DragonKnight ? GemConstant.SlotType.dragon_knight : GemConstant.SlotType.lord; }
	}

	private void Clear()
	{
		for (int i = 0; i < sockets.Count; i++)
		{
			EquipmentGemComponent component = sockets[i].GetComponent<EquipmentGemComponent>();
			if (component != null)
				component.Dispose();
			sockets[i].transform.parent = null;
			Destroy(sockets[i]);
		}
		sockets.Clear();
	}

	private void Draw(ConfigEquipmentMainInfo equipment)
	{
		Clear();
		if (equipment == null)
			return;
		for (int i = 0; i < equipment.gemSlots.Count; i++)
		{
			int slotIndex = i;
			GemConstant.GemType gemType = equipment.gemSlots[i];
			GemData gem = null;
			long gemId;
			if (inventoryData != null && inventoryData.gems.TryGetValue(slotIndex, out gemId))
				gem = DBManager.inst.DB_Gems.Get(gemId);

			GameObject socket = NGUITools.AddChild(grid.gameObject, gem != null ? gemTemplate : emptyTemplate);
			socket.name = "GemSlot_" + slotIndex;
			socket.SetActive(true);
			if (gem != null)
				socket.GetComponent<EquipmentGemComponent>().FeedData(new EquipmentGemComponentData(new GemDataWrapper(gem, 1)));
			UIDragScrollView drag = socket.GetComponent<UIDragScrollView>();
			if (drag != null && scrollView != null)
				drag.scrollView = scrollView;
			if (editable)
				UIEventListener.Get(socket).onClick = go => OnSocketClick(slotIndex, gemType, gem);
			sockets.Add(socket);
		}
		grid.Reposition();
	}

	private void OnSocketClick(int slotIndex, GemConstant.GemType gemType, GemData gem)
	{
		if (gem == null)
		{
			EquipmentGemInsetPopup.Parameter param = new EquipmentGemInsetPopup.Parameter();
			param.slotType = SlotType;
			param.gemType = gemType;
			param.slotIndex = slotIndex;
			param.inventoryData = inventoryData;
			// Redraws the sockets once the gem is in.
			param.callback = () => { if (this != null) SetData(inventoryData, editable); };
			UIManager.inst.OpenPopup("Gem/EquipmentGemInsetPopup", param);
		}
		else
		{
			EquipmentGemRemovePopup.Parameter param = new EquipmentGemRemovePopup.Parameter();
			param.gemData = gem;
			param.inventoryData = inventoryData;
			param.slotIndex = slotIndex;
			UIManager.inst.OpenPopup("Gem/EquipmentGemRemovePopup", param);
		}
	}
}
