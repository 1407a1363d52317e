using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// One offer of the Merlin trials' exchange store: the item and amount, the price in Merlin coins
/// and a buy button that is enabled while the player has the coins. Buying asks the server to
/// exchange the coins for the item.
/// </summary>
public class MerlinExchangeSlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UILabel _labelPrice;
    [SerializeField] private UIButton _buyButton;

    private MerlinTrialsShopInfo _shopInfo;

    public void SetData(MerlinTrialsShopInfo shopInfo)
    {
        _shopInfo = shopInfo;

        _itemIcon.SetData(_shopInfo.itemId, string.Empty, true, _shopInfo.itemCount);
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(_shopInfo.itemId);
        _labelItemName.text = item != null ? item.LocName : string.Empty;
        _labelPrice.text = Utils.FormatThousands(_shopInfo.price.ToString());

        RefreshUI();
    }

    /// <summary>
    /// Redraws what depends on the player's coin balance.
    /// </summary>
    public void RefreshUI()
    {
        if (_shopInfo == null)
            return;
        _buyButton.isEnabled = PlayerData.inst.userData.MerlinCoin >= _shopInfo.price;
    }

    public void OnBuyPressed()
    {
        if (_shopInfo == null)
            return;

        if (PlayerData.inst.userData.MerlinCoin < _shopInfo.price)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_trial_not_enough_coin"), null, 3f, false);
            return;
        }

        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        postData.Add("config_id", _shopInfo.internalId);
        RequestManager.inst.SendRequest("MerlinTrials:exchange", postData, (bool ret, object data) =>
        {
            if (ret)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_item_buy_success"), null, 3f, false);
            }
            RefreshUI();
        }, true);
    }
}
