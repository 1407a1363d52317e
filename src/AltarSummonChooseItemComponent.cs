/*
 * Selectable reward entry in an altar summon choice list. Init reads the reward id from its
 * component data, looks up the reward and then the item config, and fills name, quality color,
 * count and icon. Selection goes through the Selected property, which can refuse new selections
 * when the owner's CheckReachedMaxFunc reports the limit reached, and reports each accepted change
 * through OnItemCheckChanged.
 */
using UnityEngine;
using System;

public class AltarSummonChooseItemComponentData:IComponentData
{
    public long altarSummonRewardId;
}
public class AltarSummonChooseItemComponent:ComponentRenderBase
{ 
    /// <summary>
    /// Supplied by the owner to tell whether the maximum number of selections is already reached.
    /// </summary>
    public delegate bool CheckReachedMax();

    [SerializeField]private GameObject _selectedGo;
    [SerializeField] private UILabel _itemName;
    [SerializeField] private UILabel _itemCount;
    [SerializeField] private UITexture _itemIcon;
    private long rewardItemId;
    public long RewardItemId{get{return rewardItemId;}}
    private bool selected;
    public Action OnItemCheckChanged;
    public CheckReachedMax CheckReachedMaxFunc;
    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            // Setting the same value does nothing and raises no change event.
            if(selected == value)
                return;
            // At the limit only deselection passes; a request to select is dropped silently.
            if(CheckReachedMaxFunc != null && CheckReachedMaxFunc())
            {
                if(value)
                    return;
            }
            selected = value;
            UpdateSelectedUI();
            if(OnItemCheckChanged != null)
                OnItemCheckChanged();
        }
    }

    private void UpdateSelectedUI()
    {
        _selectedGo.SetActive(Selected);
    }

    public void OnItemChecked()
    {
        Selected = !Selected;
    }
    /// <summary>
    /// Each missing lookup returns early, leaving the labels, icon and selection marker as they
    /// were.
    /// </summary>
    public override void Init()
    {
        base.Init();
        var d = data as AltarSummonChooseItemComponentData;
        if(d == null)
            return; 

        rewardItemId = d.altarSummonRewardId;
        var rewardData=ConfigManager.inst.DB_ConfigAltarSummonRewardMain.GetData(rewardItemId);
        if(rewardData==null)
            return;
        var itemId=rewardData.itemId;
        var itemCount=rewardData.itemCount;
        var itemData=ConfigManager.inst.DB_Items.GetItem(itemId);
        if(itemData==null)
            return;
        _itemName.text = itemData.LocName;
        EquipmentManager.Instance.ConfigQualityLabelWithColor(_itemName, itemData.Quality);
        _itemCount.text = itemCount.ToString();
        BuilderFactory.Instance.HandyBuild(_itemIcon, itemData.ImagePath);
        var iconRender=base.gameObject.GetComponentInChildren<ItemIconRenderer>();
        iconRender.SetData(itemData.internalId, string.Empty, true);
        // Hero card and card-chip icons are scaled down to 0.85.
        if (itemData.Type == ItemBag.ItemType.parliament_hero_card || itemData.Type == ItemBag.ItemType.parliament_hero_card_chip)
            _itemIcon.gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        
        UpdateSelectedUI();
    }
    public override void Dispose()
    {
        base.Dispose();
    }
}
