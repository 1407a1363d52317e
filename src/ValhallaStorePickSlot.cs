/*
 * Shows one catalogue item on the restock tab: its icon, quality-coloured name, crystal price, and
 * either a pick button or a level lock with the required group level. The same lock and
 * affordability checks colour the price on display and gate the click. A click that passes opens
 * the purchase popup in restock mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;

public class ValhallaStorePickSlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UITexture _textureItemNeed;
    [SerializeField] private UILabel _labelItemNeed;
    [SerializeField] private UILabel _labelCondition;
    [SerializeField] private UIButton _buttonPick;
    [SerializeField] private UISprite _spriteLock;

    private AllianceHeroHallShopInfo _shopInfo;
    /// <summary>
    /// The price label's colour before any red tint; it is captured in SetData and restored
    /// whenever the price is affordable.
    /// </summary>
    private Color _buttonCoinOriginColor;

    public void SetData(AllianceHeroHallShopInfo shopInfo)
    {
        _shopInfo = shopInfo;
        _buttonCoinOriginColor = _labelItemNeed.color;
        UpdateUI();
    }

    /// <summary>
    /// Checks run in a fixed order: level lock, then crystals, then permission. The toast names the
    /// first failing reason. Only when all three pass does the popup open in restock mode, where
    /// maxCount is not used.
    /// </summary>
    public void OnPickItemClick()
    {
        if (IsLocked())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_store_insufficient_level"), null, 3, false);
            return;
        }

        if (!CanBuy())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_store_not_enough"), null, 3, false);
            return;
        }

        if(!ValhallaPayload.Instance.HasValhallaStorePickPermission())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_store_insufficient_permission"), null, 3, false);
            return;
        }

        ValhallaStorePurchasePopup.Parameter parameter = new ValhallaStorePurchasePopup.Parameter();
        parameter.isPick2Store = true;
        parameter.shopInfo = _shopInfo;

        UIManager.inst.OpenPopup("Valhalla/ValhallaStorePurchasePopup", parameter);
    }

    private void UpdateUI()
    {
        if (_shopInfo == null)
        {
            return;
        }
        //基础的泛用数据
        _itemIcon.SetData(_shopInfo.itemId);
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_shopInfo.itemId);
        if (info != null)
        {
            _labelItemName.text = info.LocName;
            EquipmentManager.Instance.ConfigQualityLabelWithColor(_labelItemName, info.Quality);
        }
        BuilderFactory.Instance.HandyBuild(_textureItemNeed, ValhallaPayload.Instance.SacrificeCrystalImagePath, null, true, true);
        _labelItemNeed.text = Utils.FormatThousands(_shopInfo.sacrificeCrystalPrice.ToString());

        // Unity物件的状态
        Dictionary<string, string> para = new Dictionary<string, string>();
        // The required group level fills the "num" placeholder of the requirement text.
        para["num"] = _shopInfo.allianceLv.ToString();
        _labelCondition.text = ScriptLocalization.GetWithPara("item_alliance_store_requirement_description", para, true);
        // All three are hidden first so that exactly one state, locked or pickable, ends up
        // visible.
        NGUITools.SetActive(_buttonPick.gameObject, false);
        NGUITools.SetActive(_labelCondition.gameObject, false);
        NGUITools.SetActive(_spriteLock.gameObject, false);

        if (IsLocked())
        {
            NGUITools.SetActive(_labelCondition.gameObject, true);
            NGUITools.SetActive(_spriteLock.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(_buttonPick.gameObject, true);
            // Red marks a price the group cannot pay yet. The button still shows, and
            // OnPickItemClick refuses the click.
            _labelItemNeed.color = CanBuy() ? _buttonCoinOriginColor : Color.red;
        }
    }

    /// <summary>
    /// Affordable when the price is at most the group's crystals; for example, price 300 with 300
    /// crystals is affordable. No item config means not affordable.
    /// </summary>
    private bool CanBuy()
    {
        if (_shopInfo != null)
        {
            return _shopInfo.sacrificeCrystalPrice <= (PlayerData.inst.allianceData.SacrificeCrystal) ? true : false;
        }
        return false;
    }

    /// <summary>
    /// Locked when the required level is above the group's level, for example required 5 at level
    /// 4. With no item or no group the slot counts as locked, which also keeps the pick button
    /// hidden.
    /// </summary>
    private bool IsLocked()
    {
        if (_shopInfo != null && PlayerData.inst.allianceData != null)
        {
            return _shopInfo.allianceLv > PlayerData.inst.allianceData.allianceLevel ? true : false;
        }
        return true;
    }
}
