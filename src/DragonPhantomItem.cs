/*
 * One row in the phantom item list, showing an item's name, description, icon and owned quantity.
 * Buy shows when none are owned and Use when at least one is. Clicks are forwarded to CallbackBuy
 * or CallbackUse, which the list dialog assigns after SetData.
 */
using System;
using DB;
using UnityEngine;

public class DragonPhantomItem : MonoBehaviour
{
    public Action<ItemStaticInfo> CallbackBuy;
    public Action<ItemStaticInfo> CallbackUse;

    public ItemIconRenderer IconItem;
    public UILabel LabelName;
    public UILabel LabelDesc;
    public UIButton ButtonBuy;
    public UIButton ButtonUse;

    private ItemStaticInfo itemInfo;

    public void SetData(ItemStaticInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        LabelName.text = itemInfo.LocName;
        LabelDesc.text = itemInfo.LocDescription;
        ConsumableItemData item = DBManager.inst.DB_Item.Get(itemInfo.internalId);
        // A missing inventory record counts as zero owned, so the row offers Buy.
        int itemCount = item != null ? (int)item.quantity : 0;
        IconItem.SetData(itemInfo.internalId, string.Empty, false, itemCount);
        bool used = itemCount > 0;
        ButtonBuy.gameObject.SetActive(!used);
        ButtonUse.gameObject.SetActive(used);

        // Assigning onClick replaces any earlier handler, so calling SetData again on a pooled row
        // never stacks listeners.
        UIEventListener.Get(ButtonBuy.gameObject).onClick = OnBuy;
        UIEventListener.Get(ButtonUse.gameObject).onClick = OnUse;
    }

    public void Dispose()
    {
        // Clearing both handlers detaches the row's buttons from this component.
        UIEventListener.Get(ButtonBuy.gameObject).onClick = null;
        UIEventListener.Get(ButtonUse.gameObject).onClick = null;
    }

    private void OnBuy(GameObject go)
    {
        CallbackBuy(itemInfo);
    }

    private void OnUse(GameObject go)
    {
        CallbackUse(itemInfo);
    }
}
