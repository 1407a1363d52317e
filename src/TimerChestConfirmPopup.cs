/*
 * Shows a claimed timer chest item with its name, description and count, and on confirmation plays
 * the reward collection animation and a sound before closing. OnShow takes the item id and count
 * from its Parameter and loads the item's config. OnButtonClick looks the item up again by the
 * internal id stored during OnShow, so it relies on OnShow having found the item.
 */
using UI;

public class TimerChestConfirmPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public long itemId;
        public int itemCount;
    }

    public UITexture TT_Item;
    public UILabel LB_Count;
    public UILabel LB_Name;
    public UILabel LB_Discription;

    private ItemStaticInfo itemInfo;
    private int itemCount;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param == null)
            return;

        // If the id is unknown, itemInfo stays null and only the count label is filled.
        itemInfo = ConfigManager.inst.DB_Items.GetItem(param.itemId);
        itemCount = param.itemCount;

        if (itemInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(TT_Item, itemInfo.ImagePath, null);
            LB_Name.text = itemInfo.LocName;
            LB_Discription.text = itemInfo.LocDescription;
        }
        LB_Count.text = string.Format("X {0}", itemCount);
    }

    public void OnButtonClick()
    {
        // Looked up again through the stored item's internal id, which needs the field that OnShow
        // set.
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(this.itemInfo.internalId);
        ItemRewardInfo.Data info = new ItemRewardInfo.Data();
        info.count = itemCount;
        info.icon = itemInfo.ImagePath;
        // The animator's list is cleared first so that only this item is collected.
        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.items.Add(info);
        RewardsCollectionAnimator.Instance.CollectItems(true);
        AudioManager.Instance.PlaySound("sfx_harvest_timed_chest", false);
        UIManager.inst.ClosePopup(ID);
    }
}
