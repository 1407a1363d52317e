using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The equipment screen of one slot: opened with the slot's equipment type and the bag
/// (hero or dragon knight) it belongs to. It shows a tile (EquipmentRender) for each piece of that
/// type in the bag, the worn one marked; tapping another piece wears it in the slot (in place of
/// the worn one, if any), and the tiles are shown again from the reply's rows.
/// </summary>
public class PlayerEquipmentDialog : Dialog
{
	public GameObject empty;
	public UIGrid grid;
	public UIScrollView scrollView;
	public EquipmentRender template;

	private Parameter _param;
	private List<EquipmentRender> _tiles = new List<EquipmentRender>();

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_param = orgParam as Parameter;
		template.gameObject.SetActive(false);
		UpdateTiles();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		ClearTiles();
	}

	private void UpdateTiles()
	{
		ClearTiles();
		List<InventoryItemData> items = DBManager.inst.GetInventory(_param.bagType).GetMyItems();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].equipment == null || items[i].equipment.type != _param.equipmentType)
				continue;
			GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
			go.SetActive(true);
			EquipmentRender tile = go.GetComponent<EquipmentRender>();
			tile.FeedData(new EquipmentComponentData(items[i].internalId, items[i].enhanced, _param.bagType, items[i].itemId));
			tile.OnSelectedHandler = OnTileSelected;
			_tiles.Add(tile);
		}
		empty.SetActive(_tiles.Count == 0);
		grid.repositionNow = true;
		scrollView.ResetPosition();
	}

	private void ClearTiles()
	{
		for (int i = 0; i < _tiles.Count; i++)
		{
			_tiles[i].Dispose();
			_tiles[i].transform.parent = null;
			Object.Destroy(_tiles[i].gameObject);
		}
		_tiles.Clear();
	}

	private void OnTileSelected(EquipmentRender tile)
	{
		long worn = EquipmentManager.Instance.GetEquippedItemID(_param.bagType, _param.equipmentType);
		long picked = tile.componentData.itemId;
		if (picked == worn)
			return;
		System.Action<bool, object> done = (bool ok, object data) =>
		{
			if (ok)
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_equipment_equipped"));
				UpdateTiles();
			}
		};
		if (worn > 0)
			EquipmentManager.Instance.ReplaceEquipment(_param.bagType, worn, picked, done);
		else
			EquipmentManager.Instance.Equip(_param.bagType, picked, done);
	}

	public class Parameter : Dialog.DialogParameter
	{
		public HeroItemType equipmentType;
		public BagType bagType;
	}
}
