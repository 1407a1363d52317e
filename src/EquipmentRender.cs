/*
 * Tile for one equipment piece in the treasury. Init builds its icon and quality background, then
 * looks up the inventory item to show the equipped marker and, if present, a freeze timer.
 * Pressing shows a tooltip that includes the item id, and a click reports the tile to
 * OnSelectedHandler.
 */
using System;
using UnityEngine;

/// <summary>
/// Usage:
/// This component is used as equipment item in EquipmentTreasury.
/// 1. Call Init() after instantialized. 
/// </summary>
public class EquipmentRender : EquipmentComponent
{
    public Action<EquipmentRender> OnSelectedHandler;
    
    public GameObject equiped;
    public UILabel freezeTime;
    public override void Init()
    {
        // componentData is also read by OnPressItem, so Init must run before the tile is pressed.
        this.componentData = this.data as EquipmentComponentData;

        BuilderFactory.Instance.Build((UIWidget)this.icon, componentData.itemInfo.ImagePath);

        BuilderFactory.Instance.Build((UIWidget)this.background, componentData.equipmentInfo.QualityImagePath);

        var item = DB.DBManager.inst.GetInventory(componentData.bagType).GetMyItemByItemID(componentData.itemId);
        // When the item is not found, the equipped marker and freeze label keep whatever state the
        // tile last had.
        if(item != null)
        {
            NGUITools.SetActive(this.equiped, item.isEquipped);
            // The freeze label is optional, and it is shown only while the item is frozen.
            if(this.freezeTime != null)
            {
                freezeTime.text = item.FreezeTime;
                NGUITools.SetActive(freezeTime.gameObject, item.IsFreeze);
            }
        }
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release((UIWidget)this.icon);
        BuilderFactory.Instance.Release((UIWidget)this.background);
    }

    public void OnPressItem()
    {
        // Passes the inventory item id as well, unlike the other tiles, which pass 0.
        Utils.DelayShowTip(componentData.itemInfo.internalId, this.transform, componentData.itemId, 0L, 0);
    }
    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }
    public void OnClick()
    {
        if (null != OnSelectedHandler)
        {
            OnSelectedHandler(this);
        }
    }

}
