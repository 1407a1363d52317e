/*
 * Base popup for selling one kind of item: OnShow takes the item and bag from its Parameter, then
 * Init shows the owned count, image and name and sets up the quantity bar. Subclasses can override
 * UpdateUI and OnProgressValueChanged to show prices.
 */
using UnityEngine;

public class SellItemBasePopup : UI.Popup
{

    public class Parameter : PopupParameter
    {
        public ItemStaticInfo itemInfo;
        public BagType bagType;
    }

    public StandardProgressBar progress;
    public UILabel ownLabel;
    public UITexture image;
    public UILabel itemNameLabel;
    public UIButton sellBtn;

    public ItemStaticInfo itemInfo;
    public BagType bagType;

    void Init()
    {
        var count = ItemBag.Instance.GetItemCount(itemInfo.internalId);
        ownLabel.text = "/" + count;
        progress.Init(1, count);
        BuilderFactory.Instance.Build(image, itemInfo.ImagePath, null, true, false, true);

        Utils.SetItemName(itemNameLabel, itemInfo.internalId);

        // Sell stays enabled only while the bar's current count is above zero, both here and on
        // every bar change.
        progress.onValueChanged += OnProgressValueChanged;
        UpdateUI();

        sellBtn.isEnabled = progress.CurrentCount > 0;
    }

    public virtual void UpdateUI()
    {

    }

    public virtual void OnProgressValueChanged(long count)
    {
        sellBtn.isEnabled = progress.CurrentCount > 0;
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        itemInfo = (orgParam as Parameter).itemInfo;
        bagType = (orgParam as Parameter).bagType;
        Init();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        // Releases the texture that Init built into image before the base hides the popup.
        BuilderFactory.Instance.Release(image);
        base.OnHide(orgParam);
    }


    public void OnCloseBtnClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

}
