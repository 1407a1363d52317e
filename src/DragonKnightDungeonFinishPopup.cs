/*
 * Lets the player end the current dungeon run early, either by using one item_dungeon_finish item
 * or by buying one with gold. UpdateUI runs on each show: it looks up that item and its shop entry
 * and shows the owned count. It shows the item button when at least one is owned and the gold
 * button otherwise. Both action handlers first check the item's level requirement and show a toast
 * if it fails. When needed they hand off to ItemUseOrBuyPopup, whose success callback closes this
 * popup.
 */
#region

using System.Collections.Generic;

#endregion

using DB;
using I2.Loc;
using UI;

public class DragonKnightDungeonFinishPopup : Popup {
    public UILabel itemName;
    public UILabel itemDesc;
    public UILabel itemCountText;
    public UITexture itemTexture;
    public UIButton useItemButton;
    public UIButton useGoldButton;
    public UILabel useGoldAmount;

    /// <summary>
    /// Both are cached by UpdateUI; while they are null the button handlers return at once.
    /// </summary>
    private ItemStaticInfo _itemStaticInfo;
    private ShopStaticInfo _shopStaticInfo;
    private UnityEngine.Color? _useGoldDefaultColor;
    
    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        UpdateUI();
    }

    public void OnCloseBtnPressed() {
        UIManager.inst.ClosePopup(ID, null);
    }
    
    public void OnUseItemBtnPressed() {
        if (_itemStaticInfo == null) {
            return;
        }
        // Failing the level requirement shows a toast with RequireLev as its "num" parameter, and
        // nothing is used.
        if (!ItemBag.Instance.CheckCanUse(_itemStaticInfo.internalId)) {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("num", _itemStaticInfo.RequireLev.ToString());
            string dialogText = ScriptLocalization.GetWithPara("toast_item_requirement_tip", param, true);
            UIManager.inst.toast.Show(dialogText);
        }
        else {
            long materialNum = ItemBag.Instance.GetItemCount(_itemStaticInfo.internalId);
            // With at least one owned, one is used directly and the popup closes without waiting
            // for a reply; with none, ItemUseOrBuyPopup opens for this item, capped at a count of
            // 1.
            if (materialNum >= 1) {
                ItemBag.Instance.UseItem(_itemStaticInfo.internalId, 1, null, null);
                OnCloseBtnPressed();
            }
            else {
                ItemUseOrBuyPopup.Parameter useOrBuyParam = new ItemUseOrBuyPopup.Parameter();
                useOrBuyParam.item_id = _itemStaticInfo.internalId;
                useOrBuyParam.onUseOrBuyCallBack += OnUseOrBuyCallback;
                useOrBuyParam.maxCount = 1;
                UIManager.inst.OpenPopup("ItemUseOrBuyPopup", useOrBuyParam);
            }
        }
    }

    public void OnUseGoldBtnPressed() {
        if (_itemStaticInfo == null || _shopStaticInfo == null) {
            return;
        }
        if (!ItemBag.Instance.CheckCanUse(_itemStaticInfo.internalId)) {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("num", _itemStaticInfo.RequireLev.ToString());
            string dialogText = ScriptLocalization.GetWithPara("toast_item_requirement_tip", param, true);
            UIManager.inst.toast.Show(dialogText);
        }
        else {
            // The check here uses hostPlayer.Currency, while UpdateUI colors the price from
            // userData.currency.gold. Too little gold records the click under this object's name
            // and shows the not-enough-gold tip.
            if (PlayerData.inst.hostPlayer.Currency < _shopStaticInfo.Price) {
                OperationTrace.TraceClickGetMoreButton(name);
                Utils.ShowNotEnoughGoldTip();
            }
            else {
                ItemUseOrBuyPopup.Parameter useOrBuyParam = new ItemUseOrBuyPopup.Parameter();
                useOrBuyParam.shop_id = _shopStaticInfo.internalId;
                useOrBuyParam.onUseOrBuyCallBack += OnUseOrBuyCallback;
                useOrBuyParam.maxCount = 1;
                UIManager.inst.OpenPopup("ItemUseOrBuyPopup", useOrBuyParam);
            }
        }
    }

    /// <summary>
    /// Closes only on success; a cancelled or failed use or purchase leaves the popup open.
    /// </summary>
    private void OnUseOrBuyCallback(bool ret, object data) {
        if (ret) {
            OnCloseBtnPressed();
        }
    }

    private void UpdateUI() {
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        if (data == null) {
            return;
        }
        
        _itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_dungeon_finish");
        if (_itemStaticInfo != null) {
            itemName.text = _itemStaticInfo.LocName;
            itemDesc.text = _itemStaticInfo.LocDescription;
            BuilderFactory.Instance.HandyBuild(itemTexture, _itemStaticInfo.ImagePath, null, true, false, string.Empty);
            //
            DB.ConsumableItemData itemData = DBManager.inst.DB_Item.Get(_itemStaticInfo.internalId);
            // A missing inventory record counts as 0 owned. Quantity 2 shows "2" and only the item
            // button; quantity 0 shows only the gold button.
            if (itemData != null) {
                itemCountText.text = itemData.quantity.ToString();
                NGUITools.SetActive(useItemButton.gameObject, itemData.quantity > 0);
                NGUITools.SetActive(useGoldButton.gameObject, itemData.quantity <= 0);
            }
            else {
                itemCountText.text = "0";
                NGUITools.SetActive(useItemButton.gameObject, false);
                NGUITools.SetActive(useGoldButton.gameObject, true);
            }
            _shopStaticInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(_itemStaticInfo.internalId);
            if (_shopStaticInfo != null) {
                useGoldAmount.text = _shopStaticInfo.Price.ToString();
                // The price label turns red when gold is below the shop price.
                if (_useGoldDefaultColor == null) {
                    _useGoldDefaultColor = useGoldAmount.color;
                }
                if (PlayerData.inst.userData.currency.gold < _shopStaticInfo.Price) {
                    useGoldAmount.color = UnityEngine.Color.red;
                }
                else {
                    useGoldAmount.color = _useGoldDefaultColor.Value;
                }
            }
        }
        // Outside a dungeon both buttons are disabled, whichever one is visible.
        useItemButton.isEnabled = useGoldButton.isEnabled = data.IsInDungeon;
    }
}
