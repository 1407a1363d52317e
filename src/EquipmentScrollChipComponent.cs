/*
 * Shows one scroll fragment (chip) as a tile with its icon, name, owned-versus-required count and
 * a notice shown when enough fragments are owned. Init reads an EquipmentScrollChipComponetData,
 * whose item entry was resolved from the chip config's item id when the data was built. The
 * combine tips are always hidden here. A click reports the tile to OnSelectedHandler, and press
 * and release show and hide a tooltip.
 */
using System;
using UnityEngine;

public class EquipmentScrollChipComponent : ComponentRenderBase
{
    public Action<EquipmentScrollChipComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel amount;
    public UITexture background;
    public GameObject selected;
    public UILabel nameLabel;
    public UILabel lvLabel;
    public GameObject noticeTip;
    public GameObject combineUniqueTip;
    public GameObject combineTip;

    public ConfigEquipmentScrollChipInfo chipInfo;
    public EquipmentScrollChipComponetData scrollChipComponentData;
    public override void Init()
    {
        this.scrollChipComponentData = this.data as EquipmentScrollChipComponetData;
        this.chipInfo = this.scrollChipComponentData.equipmentScrollChipInfo;
        BuilderFactory.Instance.Build((UIWidget)this.icon, scrollChipComponentData.ItemInfo.ImagePath);
        Utils.SetItemBackground(this.background, scrollChipComponentData.ItemInfo.internalId);

        // This count is looked up by ID and drives the notice below; the label uses a separate
        // lookup by internalId.
        long count = ItemBag.Instance.GetItemCount(scrollChipComponentData.ItemInfo.ID);
        if (this.amount != null)
        {
            var targetCount = this.chipInfo.combineReqValue;
            var ownCount = ItemBag.Instance.GetItemCount(scrollChipComponentData.ItemInfo.internalId); 
            // Uses NGUI color markup, where "[-]" ends the color. With 3 owned and 10 required,
            // the text is "[FF0000]3[-]/10", so the owned number is red until it reaches the
            // requirement.
            var colorPrefix = targetCount > ownCount ? "[FF0000]":  "[FFFFFF]";
            var amountText = colorPrefix + ownCount + "[-]" + "/" +targetCount;
            this.amount.text = amountText;
        }

        if (this.nameLabel != null)
        {
            Utils.SetItemName(this.nameLabel, scrollChipComponentData.ItemInfo.internalId);
        }

        if(this.lvLabel != null)
        {
        }
        this.Select = false;

        if(this.noticeTip != null)
        {

            // The notice appears once the ID-based count reaches the combine requirement; with 10
            // required, 10 or more turns it on.
            this.noticeTip.SetActive( count >= this.chipInfo.combineReqValue);
        }

        // These two tips are not null-checked, so the prefab must assign them.
        this.combineUniqueTip.SetActive(false);
        this.combineTip.SetActive(false);
        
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

    public void OnClick()
    {
        if (null != OnSelectedHandler)
        {
            OnSelectedHandler(this);
        }
    }
    public void OnPressItem()
    {
        Utils.DelayShowTip(scrollChipComponentData.ItemInfo.internalId, this.transform, 0L, 0L, 0);
    }
    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }

}

public class EquipmentScrollChipComponetData : IComponentData
{
    public ConfigEquipmentScrollChipInfo equipmentScrollChipInfo;
    public ItemStaticInfo ItemInfo;
    public BagType bagType;
    /// <summary>
    /// The bag type defaults to DragonKnight. ItemInfo is resolved once here and is null if the
    /// item id is unknown, which Init does not check.
    /// </summary>
    public EquipmentScrollChipComponetData(ConfigEquipmentScrollChipInfo equipmentScrollChipInfo, BagType bagType = BagType.DragonKnight)
    {
        this.equipmentScrollChipInfo = equipmentScrollChipInfo;
        this.ItemInfo = ConfigManager.inst.DB_Items.GetItem(equipmentScrollChipInfo.itemID);
        this.bagType = bagType;
    }
}
