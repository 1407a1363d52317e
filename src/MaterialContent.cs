/*
 * Builds a grid of the equipment materials the player holds for a bag type, ordered by item
 * priority, keeps one of them highlighted and shows its image, name and description in the
 * material icon. Init gets the consumable material items from ItemBag, looks up each one's static
 * item info, sorts the list, and creates one widget per item from the template, wiring each
 * widget's selection callback to OnSelectedHandler. The selected item's internalId is kept in
 * currentSelectInfoID, so a rebuild highlights the same material again, or the first one if none
 * matches. Clicking a different widget moves the highlight and refreshes the icon.
 */
using DB;
using UnityEngine;
using System.Collections.Generic;

public class MaterialContent : MonoBehaviour
{
    public UnityEngine.GameObject                   empty;
    public UIGrid                                   grid;
    public EquipmentMaterialComponent               template;
    public UIScrollView scrollView;
    public Icon                                     material;

    private List<EquipmentMaterialComponent> contentList;
    private List<ItemStaticInfo> currentList;

    private EquipmentMaterialComponent current;
    private long currentSelectInfoID;    
    private BagType bagType;
    public void Init(BagType bagType)
    {
        this.bagType = bagType;
        ClearGrid();
        // Each held consumable is turned into its static config entry by internalId, and that
        // list, not the bag data, drives the widgets.
        List<ConsumableItemData> itemDatas = ItemBag.Instance.GetConsumableEquipmentMaterialItems(bagType);
        currentList = new List<ItemStaticInfo>();
        for (int i = 0; i < itemDatas.Count; i++)
        {
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemDatas[i].internalId);
            currentList.Add(info);
        }
        // Ascending priority: priorities 3, 1, 2 come out as 1, 2, 3, so the lowest value is shown
        // first.
        currentList.Sort((x, y) => x.Priority.CompareTo(y.Priority));
        empty.SetActive(currentList.Count == 0);
        contentList = new List<EquipmentMaterialComponent>();
        for (int i = 0; i < currentList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, template.gameObject);
            obj.SetActive(true);
            EquipmentMaterialComponent item = obj.GetComponent<EquipmentMaterialComponent>();
            item.OnSelectedHandler = OnSelectedHandler;
            contentList.Add(item);
            item.FeedData(new EquipmentMaterialComponentData(currentList[i]));

            // currentSelectInfoID is kept between Init calls, so a previously chosen material is
            // highlighted again after the grid is rebuilt.
            if (item.itemInfo.internalId == currentSelectInfoID)
            {
                current = item;
                current.Select = true;
            }
        }

        // When no widget matched the stored id, the first widget (lowest priority) is selected and
        // its id is remembered for later rebuilds.
        if(current == null && contentList.Count > 0)
        {
            current = contentList[0];
            current.Select = true;
            currentSelectInfoID = current.itemInfo.internalId;
        }
        // The detail icon is hidden while the bag has no materials.
        material.gameObject.SetActive(current != null);
        if (current != null)
        {
            IconData iconData = new IconData(current.itemInfo.ImagePath, new string[]{current.itemInfo.LocName,
                                                                                      current.itemInfo.LocDescription});
            iconData.Data = current.itemInfo.internalId;
            this.material.FeedData(iconData);
        }

        scrollView.ResetPosition();
        grid.repositionNow = true;
    }

    public void Dispose()
    {
    }

    private void OnSelectedHandler(EquipmentMaterialComponent selected)
    {
        // Clicking the item that is already selected does nothing; only a different internalId
        // moves the highlight.
        if (current != null && current.itemInfo.internalId != selected.itemInfo.internalId)
        {
            currentSelectInfoID = selected.itemInfo.internalId;
            current.Select = false;
            current = selected;
            current.Select = true;
            material.FeedData(new IconData(current.itemInfo.ImagePath, new string[]
                                                                        {
                                                                            current.itemInfo.LocName,
                                                                            current.itemInfo.LocDescription
                                                                        }));
        }
    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
