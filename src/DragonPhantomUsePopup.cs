/*
 * A purchase popup for one phantom item. OnShow needs a Parameter carrying the item. It fills the
 * icon, title and description, then finds the store entry for that item ID and writes its
 * formatted price on the buy button. Buying closes the popup and starts the store purchase with
 * that entry's IDs and group name.
 */
using System;
using DB;
using UI;
using UnityEngine;

public class DragonPhantomUsePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public ItemStaticInfo itemInfo;
    }

    [Serializable]
    private class Panel
    {
        public ItemIconRenderer IconItem;
        public UILabel LabelTitle;
        public UILabel LabelDesc;
        public UIButton ButtonBuy;
    }

    [SerializeField]
    private Panel panel;

    private ItemStaticInfo itemInfo;
    private IAPDragonPhantom iapInfo;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        Parameter param = orgParam as Parameter;
        // The parameter is cast and used without a null check, so the popup must be opened with
        // this Parameter type.
        itemInfo = param.itemInfo;
        this.panel.IconItem.SetData(itemInfo.internalId, string.Empty, false, 0);
        panel.LabelTitle.text = itemInfo.LocName;
        panel.LabelDesc.text = itemInfo.LocDescription;
        iapInfo = ConfigManager.inst.DB_IAPDragonPhantom.GetByItemID(itemInfo.internalId);
        // The price text comes from the payment manager for the entry's productId and pay_id.
        string labelBuy = PaymentManager.Instance.GetFormattedPrice(iapInfo.productId, iapInfo.pay_id);
        panel.ButtonBuy.GetComponentInChildren<UILabel>().text = labelBuy;

        UIEventListener.Get(panel.ButtonBuy.gameObject).onClick = OnBuy;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        // Clearing the handler on hide keeps a hidden popup from starting a purchase.
        UIEventListener.Get(panel.ButtonBuy.gameObject).onClick = null;
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void OnBuy(GameObject go)
    {
        UIManager.inst.ClosePopup(ID);

        IAPStorePackagePayload.Instance.BuySpecialProduct(iapInfo.internalId, iapInfo.productId, iapInfo.id, iapInfo.IapGroupName, () =>
        {
            UIManager.inst.ClosePopup(ID);
        });
    }
}
