/*
 * Shows one owned gem as a selectable tile: Init reads the gem wrapper from the component data,
 * resolves its gem config and then its item entry, and fills the background, icon, "+level" label
 * and either a count or an embedded marker. Any missing link in that chain stops Init early and
 * leaves the rest of the tile unfilled. Pressing shows a delayed item tooltip for the resolved
 * item id, releasing hides it, and clicking reports the tile to OnSelectedHandler. Dispose
 * releases the icon built in Init.
 */
using System;
using UnityEngine;

public class EquipmentGemComponent : ComponentRenderBase
{
    public Action<EquipmentGemComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel level;
    public UILabel amount;
    public GameObject selected;
    public GemDataWrapper gemDataWrapper;
    public UITexture bacgourd;
    private long _itemId;
   
    public override void Init()
    {
        // Clears the highlight first, so a reused tile never keeps an old selection even when Init
        // returns early below.
        Select = false;
        EquipmentGemComponentData p = this.data as EquipmentGemComponentData;
        if (p == null)
        {
            return;
        }

        this.gemDataWrapper = p.dataWrapper;
        if (gemDataWrapper == null)
        {
            return;
        }
        var configId = gemDataWrapper.GemData.ConfigId;
        ConfigEquipmentGemInfo gemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(configId);
        if (gemInfo == null)
        {
            return;
        }
        var item_id = gemInfo.itemID;
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(item_id);
        // Stored before the item null check, so the tooltip still uses the gem config's item id
        // when no item entry exists for it.
        _itemId = item_id;
        if (item == null)
        {
            return;
        }
        Utils.SetItemBackground(bacgourd, item_id);
        BuilderFactory.Instance.Build((UIWidget)this.icon, item.ImagePath);
        level.text = string.Format("+{0}", gemInfo.level);

        // An inlaid gem shows a localized marker instead of its count.
        if(gemDataWrapper.GemData.Inlaid)
        {
            amount.text = Utils.XLAT("id_embedded");
        }
        else
        {
            amount.text = gemDataWrapper.GemCount.ToString();
        }
    }
    public void OnPressItem()
    {
        Utils.DelayShowTip(_itemId, this.transform, 0L, 0L, 0);
    }
    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }
    public override void Dispose()
    {
        BuilderFactory.Instance.Release((UIWidget)icon);
    }

    public bool Select
    {
        set { NGUITools.SetActive(this.selected, value); }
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
/// Carries the gem wrapper into EquipmentGemComponent.Init, which returns without drawing if it is
/// null.
/// </summary>
public class EquipmentGemComponentData : IComponentData
{
    public GemDataWrapper dataWrapper;
    public  EquipmentGemComponentData(GemDataWrapper dataWrapper)
    {
        this.dataWrapper = dataWrapper;
    } 
}
