/*
 * Teleport popup that shows the shop item's price, in red when gold falls short. On confirm it
 * buys and uses the item with the caller's request and callback, or shows the not-enough-gold tip.
 */
using UnityEngine;
using System;
using System.Collections;
using UI;

public class ForceTeleportPopup : Popup
{
    public const string SHOPITEM_EXCALIBUR_WAR_TELEPORT = "shopitem_excalibur_war_new_tele";

    /// <summary>
    /// Request table and completion callback handed unchanged to BuyAndUseShopItem.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public Hashtable request;
        public Action<bool, System.Object> onConfirm;
    }

    public UILabel m_Price;

    public Color m_Color;

    ForceTeleportPopup.Parameter m_Parameter;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        m_Parameter = orgParam as ForceTeleportPopup.Parameter;

        // Price is compared with current gold only to pick the label color; the real check repeats
        // on confirm.
        int price = ItemBag.Instance.GetShopItemPrice(SHOPITEM_EXCALIBUR_WAR_TELEPORT);
        m_Price.text = price.ToString();
        m_Price.color = (price <= PlayerData.inst.userData.currency.gold) ? m_Color : Color.red;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(this.ID);
    }

    /// <summary>
    /// The popup closes before the purchase, and the price is read again at press time rather than
    /// reused from OnOpen.
    /// </summary>
    public void OnConfirmPressed()
    {
        UIManager.inst.ClosePopup(this.ID);

        int price = ItemBag.Instance.GetShopItemPrice(SHOPITEM_EXCALIBUR_WAR_TELEPORT);
        if (price <= PlayerData.inst.userData.currency.gold)
        {
            ItemBag.Instance.BuyAndUseShopItem(SHOPITEM_EXCALIBUR_WAR_TELEPORT, m_Parameter.request, m_Parameter.onConfirm);
        }
        else
        {
            OperationTrace.TraceClickGetMoreButton(name);
            Utils.ShowNotEnoughGoldTip();
        }
    }
}
