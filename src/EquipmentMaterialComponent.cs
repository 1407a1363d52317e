/*
 * Shows one equipment material as a selectable tile with its icon, quality background and owned
 * count. Init requires the component data to be EquipmentMaterialComponentData and reads the count
 * from ItemBag. Press and release show and hide a delayed tooltip for the item, and a click
 * reports the tile to OnSelectedHandler. Dispose releases both textures.
 */
using System;
using UnityEngine;
using DB;

public class EquipmentMaterialComponent : ComponentRenderBase
{
    public Action<EquipmentMaterialComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel amount;
    public UITexture background;
    public GameObject selected;
    public ItemStaticInfo itemInfo;

    public override void Init()
    {
        EquipmentMaterialComponentData param = this.data as EquipmentMaterialComponentData;
        this.itemInfo = param.itemInfo;
        // The background is chosen by internalId, while the count below is looked up by ID.
        Utils.SetItemBackground(this.background, this.itemInfo.internalId);
        BuilderFactory.Instance.Build((UIWidget)(this.icon), param.itemInfo.ImagePath);

        long count = ItemBag.Instance.GetItemCount(param.itemInfo.ID);
        // The amount label is optional in the prefab.
        if(this.amount != null)
        {
            this.amount.text = count.ToString();
        }
        // Reset on every Init, so a recycled tile starts unselected.
        this.Select = false;
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release((UIWidget)this.icon);
        BuilderFactory.Instance.Release((UIWidget)this.background);

    }

    public bool Select
    {
        set
        {
            if (this.selected != null)
            {
                this.selected.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Reads the data again instead of caching it, so it uses whatever data was last fed to the
    /// tile.
    /// </summary>
    public void OnPressItem()
    {
        EquipmentMaterialComponentData param = this.data as EquipmentMaterialComponentData;
        Utils.DelayShowTip(param.itemInfo.internalId, this.transform, 0L, 0L, 0);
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

/// <summary>
/// Holds the static item entry that EquipmentMaterialComponent.Init dereferences without a null
/// check.
/// </summary>
public class EquipmentMaterialComponentData : IComponentData
{
    public ItemStaticInfo itemInfo;
    public EquipmentMaterialComponentData(ItemStaticInfo item)
    {
        this.itemInfo = item;
    }
}
