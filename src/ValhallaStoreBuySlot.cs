/*
 * Renders one alliance store entry bought with valor coin: SetData looks up the shop config for
 * the entry, saves the price label's color, and draws the icon, quality-colored name, price and
 * remaining quantity. Clicking buy opens the purchase popup, capped at the entry's quantity, when
 * the player holds enough coin; otherwise it shows a toast.
 */
using UnityEngine;
using System.Collections.Generic;

using I2.Loc;

using DB;
using UI;


public class ValhallaStoreBuySlot : MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemIcon;
    [SerializeField]
    private UILabel _labelItemName;
    [SerializeField]
    private UILabel _labelItemCount;
    [SerializeField]
    private UITexture _textureItemNeed;
    [SerializeField]
    private UILabel _labelItemNeed;
    [SerializeField]
    private UIButton _buttonBuy;
    
    AllianceStoreData _allianceStoreData;
    AllianceHeroHallShopInfo _shopInfo;
    Color _buttonCoinOriginColor;

    public void SetData(AllianceStoreData allianceStoreData)
    {
        _allianceStoreData = allianceStoreData;
        _shopInfo = ConfigManager.inst.DB_AllianceHeroHallShop.Get(allianceStoreData);

        // Saved before UpdateUI may recolor the label, so an affordable price is drawn in the
        // label's own color.
        _buttonCoinOriginColor = _labelItemNeed.color;

        UpdateUI();
    }

    public void OnBuyItemClick()
    {
        if (_shopInfo == null)
        {
            return;
        }

        // Uses the current coin balance at click time, regardless of how the price label was
        // colored.
        if (PlayerData.inst.userData.ValorCoin >= _shopInfo.valorCoinPrice)
        {
            UIManager.inst.OpenPopup("Valhalla/ValhallaStorePurchasePopup", new ValhallaStorePurchasePopup.Parameter()
            {
                isPick2Store = false,
                shopInfo = _shopInfo,
                maxCount = _allianceStoreData.quantity,
            });
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_store_not_enough"));
        }
    }

    private void UpdateUI()
    {
        // Without a shop config the slot keeps whatever it showed before.
        if (_shopInfo == null)
            return;

        _itemIcon.SetData(_shopInfo.itemId, string.Empty, true);
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_shopInfo.itemId);
        if (itemStaticInfo != null)
        {
            _labelItemName.text = itemStaticInfo.LocName;
            EquipmentManager.Instance.ConfigQualityLabelWithColor(_labelItemName, itemStaticInfo.Quality);
        }

        BuilderFactory.Instance.HandyBuild(_textureItemNeed, ValhallaPayload.Instance.ValorCoinImagePath, null, true, true, string.Empty);

        _labelItemNeed.text = Utils.FormatThousands(_shopInfo.valorCoinPrice.ToString());
        _labelItemNeed.color = PlayerData.inst.userData.ValorCoin >= _shopInfo.valorCoinPrice ? _buttonCoinOriginColor : Color.red;

        Dictionary<string, string> valueDict = new Dictionary<string, string>();
        // The quantity fills parameter "0" of the "id_items_left" text, wrapped in NGUI color
        // tags: one color while stock remains and another at zero or below.
        valueDict.Add("0", string.Format(_allianceStoreData.quantity > 0 ? "[C3B35D]{0}[-]" : "[C80000]{0}[-]", _allianceStoreData.quantity.ToString()));
        _labelItemCount.text = ScriptLocalization.GetWithPara("id_items_left", valueDict, true);
    }
}
