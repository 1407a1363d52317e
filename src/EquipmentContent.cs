using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The equipment tab of the treasury: a tile for every piece the player holds in the bag, the
/// best quality first; the piece Init names is scrolled into view first. The piece shown in detail
/// (info) is the first, then the one whose tile is tapped; each tile is named Equipment_&lt;item id&gt;.
/// </summary>
public class EquipmentContent : MonoBehaviour
{
    public GameObject empty;
    public UIGrid grid;
    public EquipmentComponent template;
    public UIScrollView scrollView;
    public EquipmentInfo info;

    private List<EquipmentComponent> _components = new List<EquipmentComponent>();

    public void Init(BagType bagType, long selectedEquipmentID)
    {
        Dispose();
        List<InventoryItemData> items = DBManager.inst.GetInventory(bagType).GetMyItems();
        // The selected piece goes first, then by quality (best first) and by item id.
        items.Sort((x, y) =>
        {
            bool xSelected = x.itemId == selectedEquipmentID;
            bool ySelected = y.itemId == selectedEquipmentID;
            if (xSelected != ySelected)
                return xSelected ? -1 : 1;
            int quality = y.equipment.quality.CompareTo(x.equipment.quality);
            return quality != 0 ? quality : x.itemId.CompareTo(y.itemId);
        });
        empty.SetActive(items.Count == 0);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
            go.SetActive(true);
            go.name = "Equipment_" + items[i].itemId;
            EquipmentComponent component = go.GetComponent<EquipmentComponent>();
            component.FeedData(new EquipmentComponentData(items[i].internalId, items[i].enhanced, bagType, items[i].itemId));
            EquipmentRender render = component as EquipmentRender;
            if (render != null)
                render.OnSelectedHandler = OnSelected;
            _components.Add(component);
        }
        info.gameObject.SetActive(items.Count > 0);
        if (items.Count > 0)
            info.Init(bagType, items[0].internalId, items[0].itemId);
        grid.repositionNow = true;
        scrollView.ResetPosition();
    }

    private void OnSelected(EquipmentRender render)
    {
        info.Init(render.componentData.bagType, render.componentData.equipmentID, render.componentData.itemId);
    }

    public void Dispose()
    {
        for (int i = 0; i < _components.Count; i++)
        {
            _components[i].Dispose();
            _components[i].transform.parent = null;
            Object.Destroy(_components[i].gameObject);
        }
        _components.Clear();
    }
}
