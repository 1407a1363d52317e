/*
 * Lists the equipment scrolls held in a bag through an EquipmentForgeContent, or shows an empty
 * marker when there are none, and rebuilds the list whenever item data changes or is removed.
 * ViewScroll reopens the list on a given scroll, and the forge and sell buttons act on the
 * content's current scroll. Dispose removes the item-data subscriptions and disposes the content.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;

public class ScrollContent : MonoBehaviour
{
    public EquipmentForgeContent content;
    public GameObject empty;

    List<ConfigEquipmentScrollInfo> currentList;
    BagType bagType;
    public void Init(BagType bagType)
    {
        this.bagType = bagType;
        var list = ItemBag.Instance.GetConsumableScrollItems(bagType);
        currentList = new List<ConfigEquipmentScrollInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            var valueInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID(list[i].internalId);
            currentList.Add(valueInfo);
        }

        Sort(currentList);

        empty.SetActive(currentList.Count == 0);
        content.gameObject.SetActive(currentList.Count > 0);
        if (currentList.Count>0)
        {
            // The last argument, 0, is the selection id; ViewScroll calls the same Init with a
            // target scroll id instead.
            content.Init(this.bagType, currentList, false, 0);
        }
        
        // Removing before adding keeps one subscription per handler across repeated Init calls.
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved += OnItemDataChanged;
    }

    public void ViewScroll(long targetSelectInfoID)
    {
        // Reuses currentList from the last Init, so Init must have run first.
        content.Init(bagType, currentList, false, targetSelectInfoID);
    }

    void OnItemDataChanged(long itemID)
    {
        Init(bagType);
    }

    public void Dispose()
    {
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataChanged;
        content.Dispose();
    }

    public void OnGogoForgeClick()
    {
        // The scroll's equipmenID is looked up in the bag's inventory. If it is owned, the enhance
        // dialog opens on it; if not but some equipment awaits collection, the current dialog
        // closes; otherwise the forge dialog opens with this scroll preselected. A Hero bag picks
        // the hero dialogs, and any other bag picks the DragonKnight ones.
        var equipment = DBManager.inst.GetInventory(bagType).GetMyItemByInternalID(content.current.scrollInfo.equipmenID);
        if (equipment!=null)
        {
            UIManager.inst.OpenDlg(bagType == BagType.Hero ? "Equipment/EquipmentEnhanceDlg" : "Equipment/DragonKnightEquipmentEnhanceDialog"
                , new EquipmentEnhanceDlg.Parameter() { bagType = bagType, selectedEquipmentItemID= equipment.itemId },true, true, true);
        }
        else if (EquipmentManager.Instance.HasUnCollectedEquipment(bagType))
        {
            UIManager.inst.CloseDlg();
        }
        else
        {
            UIManager.inst.OpenDlg(bagType == BagType.Hero ? "Equipment/EquipmentForgeDlg" : "Equipment/DragonKnightEquipmentForgeDialog"
                , new EquipmentForgeDlg.Parameter() { bagType = bagType, currentSelectInfoID = content.current.scrollInfo.internalId },true,true,true);
        }
    }

    public void OnSellClick()
    {
        var item = ConfigManager.inst.DB_Items.GetItem(content.current.scrollInfo.itemID);
        var popup = UIManager.inst.OpenPopup("SellScrollPopup", new SellItemBasePopup.Parameter()
        {
            bagType = bagType,
            itemInfo = item
        }) as SellScrollPopup;

        // The popup's OnShow must already have set itemInfo, bagType and progress, which
        // UpdateScrollInfo reads.
        popup.UpdateScrollInfo(content.current.scrollInfo);
    }

    void Sort(List<ConfigEquipmentScrollInfo> list)
    {
        // Looks up each scroll's equipment config on every comparison and orders by type
        // ascending, quality descending, heroLevelMin descending, then tendency ascending; with
        // the same type and quality, level 20 comes before level 10.
        list.Sort(delegate (ConfigEquipmentScrollInfo x, ConfigEquipmentScrollInfo y)
        {
            var xEquipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(x.equipmenID);
            var yEquipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(y.equipmenID);

            if (xEquipmentInfo.type==yEquipmentInfo.type)
            {
                if (xEquipmentInfo.quality == yEquipmentInfo.quality)
                {
                    if (xEquipmentInfo.heroLevelMin == yEquipmentInfo.heroLevelMin)
                    {
                        return xEquipmentInfo.tendency.CompareTo(yEquipmentInfo.tendency);
                    }
                    return yEquipmentInfo.heroLevelMin.CompareTo(xEquipmentInfo.heroLevelMin);
                }
                else
                {
                    return yEquipmentInfo.quality.CompareTo(xEquipmentInfo.quality);
                }
            }

            return xEquipmentInfo.type.CompareTo(yEquipmentInfo.type);
        });
    }
}
