/*
 * A popup where the player picks a quantity of one item, then uses it from the bag, buys it from
 * the shop, or buys and uses it in one step. OnOpen runs InitParam, which resolves the item or
 * shop entry and sets the mode flags useItem and buyAndUse, then UpdateUI, which shows the
 * matching half of the layout. The quantity lives in _useCount and is kept in step with a progress
 * bar and a text input. Slider moves go through OnProgressBarChange, typed text goes through the
 * two text handlers, and held plus or minus buttons animate the bar through a tween proxy. The
 * chosen count goes to the select callback, or to an ItemBag request whose result reaches the
 * caller's callback before the popup closes.
 */
using UnityEngine;
using System.Collections;
using System;
using UI;
using Coordinate = NewMap.Coordinate;
using I2.Loc;

public class ItemUseOrBuyPopup : Popup
{
	public UILabel title;
	public Icon icon;
	public GameObject userCountContent;
	public UIButton leftButtton;
	public UIButton rightButton;
	public UIProgressBar progressBar;
	public UILabel countLabel;
	public UIInput inputCountLabel;
	public UILabel maxCountLabel;
	public UIButton useBt;
	public GameObject useContent;

	public UILabel buytitle;
	public Icon buyIcon;
	public UILabel itemDesc;
	public UIProgressBar buyProgressBar;
	public UILabel buyCountLabel;
	public UIInput buyInputCountLabel;
	public UILabel price;
	public UILabel buyAndUsePrice;
	public GameObject buyContent;
	public UIButton buyAndUseBt;
	public UIButton buybutton;

	public UILabel useDesc;
	public UILabel useBtLabel;
    /// <summary>
    /// Caller input. item_id or itemID and shop_id or shopID pick the entry, and type asks for use
    /// or buy. maxCount and price take over from config values when above zero, and canZero allows
    /// a count of 0.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public enum Type
        {
            UseItem,
            BuyItem
        }
        public Type type;
        public long item_id=0;
        public long shop_id = 0;
        public string itemID;
        public string shopID;
        public int maxCount = 0;
        public int price = 0;
        public string titleText = string.Empty;
        public string buttonText = string.Empty;
        public string descText = string.Empty;
        public bool canZero=false;
        public Hashtable useParams;
        public Action<bool, object> onUseOrBuyCallBack;
        public Action<long,long> onSelectItemsCallBack;
        public bool needConfirm = false;
        public string confirmContent = string.Empty;
    }
    public Action<bool,object> onUseOrBuyCallBack;
    /// <summary>
    /// Holds either an item internal id or a shop internal id. The buy-side lookups try it as a
    /// shop id first and fall back to the item table.
    /// </summary>
    private long id = 0;
    private bool useItem = false;
    private bool useOne = false;
    private bool buyAndUse = false;
    private bool _needConfirm = false;
    private long _useCount = 1;
    private string _confirmContent = string.Empty;
    private bool _canZero = false;
    public Action<long,long> onSelectItemsCallBack;
    public Color normalColor = new Color(0.96862745f, 0.8f , 0.003921569f, 1f);

    private int _maxCount = 0;
    private int _price = 0;
    private string _titleText = string.Empty;
    private string _btnText = string.Empty;
    private string _descText = string.Empty;
    private Hashtable _params;

    /// <summary>
    /// While false, OnProgressBarChange leaves _useCount unchanged. UpdateUI and the text handlers
    /// clear it before RefreshProgressBar writes the bar, and RefreshProgressBar sets it back at
    /// its end.
    /// </summary>
    private bool autoFix = true;

    /// <summary>
    /// The setter ignores values equal to the current one or outside 1..MaxCount, and it redraws
    /// the bar on a change. Paths that need 0 or an already clamped count write _useCount directly.
    /// </summary>
    private long UseCount
    {
        get
        {
            return _useCount;
        }
        set
        {
            if (_useCount != value && value>0 && value <= MaxCount)
            {
                _useCount = value;
                RefreshProgressBar(true);
            }
        }
    }

    /// <summary>
    /// In use mode this is the bag count, capped by _maxCount when positive. In buy mode it is the
    /// count the player's gold affords at the shop or caller price, capped the same way and raised
    /// to at least 1.
    /// </summary>
    private long MaxCount
    {
        get
        {
            if (useItem)
            {
                if (_maxCount > 0)
                    return System.Math.Min(ItemBag.Instance.GetItemCount(id), _maxCount);
                return ItemBag.Instance.GetItemCount(id);
            }
            else
            {
                var shopData = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
                int price = _price;
                if (shopData != null)
                {
                    price = ItemBag.Instance.GetShopItemPrice(shopData.ID);
                }
                // Example: 250 gold at price 40 gives 6, and _maxCount 5 caps that at 5. With 30
                // gold the result is 0, which becomes 1 below.
                int c = Mathf.FloorToInt(PlayerData.inst.userData.currency.gold / price);
                if (_maxCount > 0)
                {
                    c = Mathf.Min(c, _maxCount);
                }
                if (c == 0)
                    c = 1;
                return c;
            }
        }
    }

    private void OnIconClick(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long itemId = (long)data.Data;
            Utils.ShowItemTip(itemId,icon.mBorder);
        }
    }

    private void OnIconPress(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long itemId = (long)data.Data;
            Utils.DelayShowTip(itemId,icon.mBorder);
        }
    }
    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    public void OnCloseHandler()
    {
        if (useItem)
        {
            //只关闭当前
            UIManager.inst.ClosePopup(ID);
        }
        else
        {
            //如果是无法使用。表示是商店。关闭那么关闭所有的界面
            UIManager.inst.CloseAllPopup();
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        var param = orgParam as Parameter;
        InitParam(param);
        UpdateUI();
    }

    /// <summary>
    /// Holding plus tweens the active bar upward toward MaxCount. autoFixProgressBar is cleared so
    /// OnProgressBarChange does not snap the bar while it moves. OnAddItemUpHandler restores the
    /// flag and stops the tween.
    /// </summary>
    public void OnAddItemDownHandler()
    {
        if (useItem)
        {
            proxy.Slider = progressBar;
        }
        else
        {
            proxy.Slider = buyProgressBar;
        }

        autoFixProgressBar = false;
        proxy.MaxSize = MaxCount;
        proxy.Play(1);

    }

    public void OnAddItemUpHandler()
    {
        autoFixProgressBar = true;
        proxy.Stop();
    }

    public void OnAddItemClick()
    {
        
    }

    public void OnRemoveItemClick()
    {
       
    }

    public void OnRemoveItemDownHandler()
    {
        if (useItem)
        {
            proxy.Slider = progressBar;
        }
        else
        {
            proxy.Slider = buyProgressBar;
        }
        autoFixProgressBar = false;

        // This is the lowest bar position the tween may reach: one step, or 0 when canZero allows
        // an empty count. Example: MaxCount 4 gives 0.25.
        float mMin = 1f / MaxCount;

        if (_canZero)
        {
            mMin = 0f;
        }
        proxy.MaxSize = MaxCount;
        proxy.Play(-1, mMin);
    }




    
    public void OnRemoveItemUpHandler()
    {
        autoFixProgressBar = true;
        proxy.Stop();
       
    }

    /// <summary>
    /// Shows the use or buy half of the layout and fills the icon, titles, labels and price.
    /// _maxCount is adjusted here before MaxCount is read for the max label and before
    /// RefreshProgressBar draws the starting count.
    /// </summary>
    void UpdateUI()
    {
        ItemStaticInfo info = ItemInfo;
        if (useItem)
        {
            NGUITools.SetActive(buyContent, false);
            NGUITools.SetActive(useContent,true);

            // With canZero the caller's maxCount is kept. Otherwise the item's UseMaxCount limits
            // it, or replaces it when the caller gave none.
            if (!_canZero)
            {
                if (_maxCount > 0)
                {
                    _maxCount = Mathf.Min(_maxCount, info.UseMaxCount);
                }
                else
                {
                    _maxCount = info.UseMaxCount;
                }
            }


            IconData data = new IconData(info.ImagePath, info.LocName);
            data.Data = info.internalId;
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
            icon.FeedData(data);
            maxCountLabel.text = "/" + MaxCount.ToString();
            title.text = ScriptLocalization.Get("item_uppercase_use_item_title", true);
        }
        else
        {
            var shopData = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
            NGUITools.SetActive(useContent, false);
            NGUITools.SetActive(buyContent, true);
            NGUITools.SetActive(buybutton.gameObject, !buyAndUse);
            NGUITools.SetActive(buyAndUseBt.gameObject, buyAndUse);
            IconData data = new IconData(info.ImagePath, info.LocName, info.LocDescription);
            data.Data = info.internalId;
            buyIcon.OnIconClickDelegate = OnIconClick;
            buyIcon.OnIconPressDelegate = OnIconPress;
            buyIcon.OnIconRelaseDelegate = OnIconRelease;
            buyIcon.FeedData(data);
            title.text = info.LocName;
            price.text = ShopItemPrice.ToString();
            if (shopData != null)
            {
                // A shop entry's MaxBuyCount replaces any maxCount from the caller.
                _maxCount = shopData.MaxBuyCount; ;
            }
            // The price turns red when the total for the current count is more than the player's
            // gold.
            if (ShopItemPrice > PlayerData.inst.userData.currency.gold)
            {
                price.color = Color.red;
            } else
            {
                price.color = normalColor;
            }
            buyAndUsePrice.text = price.text;
            buyAndUsePrice.color = price.color;
        }
        autoFix = false;

        if (!string.IsNullOrEmpty(_titleText))
        {
            title.text = _titleText;
        }
        if (!string.IsNullOrEmpty(_btnText))
        {
            useBtLabel.text = _btnText;
        }
        else
        {
            useBtLabel.text = Utils.XLAT("item_uppercase_use_button");
        }
        // An empty description falls back to a localized default and is stored back into
        // _descText.
        if (string.IsNullOrEmpty(_descText))
        {
            _descText = Utils.XLAT("item_confirm_use_item_description");
        }
            useDesc.text = _descText;
        RefreshProgressBar(true);
    }

    /// <summary>
    /// Total for the current count. A positive caller price wins; otherwise ItemBag supplies the
    /// unit price of the shop entry. Example: count 3 at price 40 gives 120.
    /// </summary>
    private long ShopItemPrice
    {
        get
        {
            if (_price > 0)
            {
                return UseCount * _price;
            }else
            {
                var shopData = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
                int price = ItemBag.Instance.GetShopItemPrice(shopData.ID);
                return UseCount * price;
            }
           
        }
    }

    private UIProgressBar ProgressBar
    {
        get
        {
            if (useItem)
                return progressBar;
            else
                return buyProgressBar;
        }
    }

    /// <summary>
    /// Writes _useCount into the active bar when needToChangeBar is set, and always into the input
    /// field. In buy mode it also refreshes both price labels and their colour. The ratio is
    /// clamped into 0..1.
    /// </summary>
    private void RefreshProgressBar(bool needToChangeBar=true)
    {
        if (useItem)
        {
            if (needToChangeBar)
                progressBar.value = Math.Min(1f, Mathf.Clamp01((float)UseCount / MaxCount));
            inputCountLabel.value = UseCount.ToString();
        }
        else
        {
            if (needToChangeBar)
                buyProgressBar.value = System.Math.Min(1f, Mathf.Clamp01((float)UseCount / MaxCount));
            buyInputCountLabel.value = UseCount.ToString();
            price.text = ShopItemPrice.ToString();

            if (ShopItemPrice > PlayerData.inst.userData.currency.gold)
            {
                price.color = Color.red;
            }
            else
            {
                price.color = normalColor;
            }
            buyAndUsePrice.text = price.text;
            buyAndUsePrice.color = price.color;
        }
        autoFix = true;
    }

    /// <summary>
    /// Turns the bar position back into a count by rounding value × MaxCount; 0.6 with MaxCount 8
    /// gives 5. A result of 0 or less becomes 0 with canZero and 1 without, and the bar snaps to
    /// that step unless a held button is driving it. The count is stored only while autoFix is set,
    /// and the labels then refresh without moving the bar.
    /// </summary>
    public void OnProgressBarChange()
    {
        long fixCount = Mathf.RoundToInt(ProgressBar.value * MaxCount);
        if (fixCount <= 0)
        {
            if (_canZero)
            {
                fixCount = 0;
            }else
            {
                fixCount = 1;
            }
            if (autoFixProgressBar)
                ProgressBar.value = (float)fixCount / MaxCount;
        }
        if (fixCount > MaxCount)
            fixCount = MaxCount;
        if (autoFix)
            _useCount = fixCount;
        RefreshProgressBar(false);
    }

    public UIInput TextInput
    {
        get
        {
            if (useItem)
                return inputCountLabel;
            return buyInputCountLabel;
        }
    }

    /// <summary>
    /// On commit, unparsable text becomes 1, and 0 or a negative becomes 0 or 1 depending on
    /// canZero. Values above MaxCount are clamped, then the field and the bar are redrawn with the
    /// corrected count.
    /// </summary>
    public void OnTextInputCommit()
    {
        long count = 1;
        if (!long.TryParse(TextInput.value, out count))
        {
            count = 1;
        }
        if (count <= 0)
        {
            if (_canZero)
            {
                count = 0;
            }
            else
            {
                count = 1;
            }
        }
        if (count > MaxCount)
            count = MaxCount;
        _useCount = count;
        autoFix = false;
        RefreshProgressBar(autoFixProgressBar);
    }

    /// <summary>
    /// Runs while typing and is milder than the commit handler. Unparsable text is ignored,
    /// negatives become 0, and 0 without canZero keeps the old count. Example: with MaxCount 7,
    /// typing 12 stores 7.
    /// </summary>
    public void OnTextInputHandler()
    {
        long count = 1;
        if (!long.TryParse(TextInput.value, out count))
        {
            return;
        }
        if (count < 0)
            count = 0;
        if(count==0 && !_canZero) return;
        if (count > MaxCount)
            count = MaxCount;
        _useCount = count;
        autoFix = false;
        RefreshProgressBar(autoFixProgressBar);
    }

    /// <summary>
    /// A select callback takes priority: it gets id and count, and the popup closes with no use
    /// request. Otherwise the item is used at once when no confirmation is needed or the count is
    /// 1. Larger counts first show a two-button confirm whose right button sends the request,
    /// reading UseCount at that moment.
    /// </summary>
    public void OnUseItem()
    {
        if (onSelectItemsCallBack != null)
        {
            onSelectItemsCallBack(id, UseCount);
            OnCloseHandler();
            return;
        }
        if (!_needConfirm || UseCount == 1)
        {
            ItemBag.Instance.UseItem(id, UseCount, _params, UseCallBack);
        }
        else
        {
            MessageBoxWith2ButtonsPopup.Parameter parameter = new MessageBoxWith2ButtonsPopup.Parameter();
            parameter.titleString = Utils.XLAT("account_warning_title");
            parameter.contentString = Utils.XLAT(_confirmContent,0,UseCount,1,ItemInfo.LocName);
            parameter.leftLabelString = Utils.XLAT("id_uppercase_cancel");
            parameter.rightLabelString = Utils.XLAT("id_uppercase_confirm");
            parameter.onRightBtnClick = () =>
            {
                ItemBag.Instance.UseItem(id, UseCount, _params, UseCallBack);
            };
            UIManager.inst.OpenPopup("MessageBoxWith2ButtonsPopup", parameter);
        }
    }

    /// <summary>
    /// Checks the total against gold first. When gold is short it records the click, closes through
    /// OnCloseHandler and shows the not-enough-gold tip instead of sending a request.
    /// </summary>
    public void OnBuyAndUseItem()
    {
        if (ShopItemPrice > PlayerData.inst.userData.currency.gold)
        {
			OperationTrace.TraceClickGetMoreButton(this.name);

            OnCloseHandler();
            Utils.ShowNotEnoughGoldTip();
            return;
        }
        ItemBag.Instance.BuyAndUseShopItem(id, UseCount, _params, UseCallBack);
    }

    /// <summary>
    /// Shared completion for use, buy and buy-and-use: it passes success and result to the caller's
    /// callback, then closes.
    /// </summary>
    private void UseCallBack(bool success,object result)
    {
        if (onUseOrBuyCallBack != null)
        {
            onUseOrBuyCallBack(success, result);
        }
        OnCloseHandler();
    }

    /// <summary>
    /// Resolves static item data. In use mode id is read directly; otherwise the shop entry's item
    /// is used, with id read as an item id when no shop entry matches.
    /// </summary>
    private ItemStaticInfo ItemInfo
    {
        get
        {
            ItemStaticInfo info = null;
            if (useItem)
            {
                info = ConfigManager.inst.DB_Items.GetItem(id);
            }else
            {
                var shopData = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
                if (shopData != null)
                {
                    info = ConfigManager.inst.DB_Items.GetItem(shopData.Item_InternalId);
                }
                else
                {
                    info = ConfigManager.inst.DB_Items.GetItem(id);
                }
            }
            return info;
        }
    }

    /// <summary>
    /// Uses the same gold check as buy-and-use. An id that matches a shop entry is bought through
    /// BuyShopItem, and any other id goes to BuySevenDayItem.
    /// </summary>
    public void OnBuyItem()
    {
        if (ShopItemPrice > PlayerData.inst.userData.currency.gold)
        {
			OperationTrace.TraceClickGetMoreButton(this.name);
            OnCloseHandler();
            Utils.ShowNotEnoughGoldTip();
            return;
        }
        var shopData = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
        if (shopData != null)
        {
            ItemBag.Instance.BuyShopItem(id, UseCount, _params, UseCallBack);
        }
        else
        {
            ItemBag.Instance.BuySevenDayItem(id, UseCount, _params, UseCallBack);
        }
    }

    /// <summary>
    /// Drops both callbacks on close; InitParam sets them again on the next open.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        onUseOrBuyCallBack = null;
        onSelectItemsCallBack = null;
    }

    /// <summary>
    /// Picks id and mode from the parameter. An item reference gives the item's id when owned, and
    /// otherwise its shop entry's id when one exists and no price was given. A shop reference,
    /// handled second, overrides that. Owned items open in use mode only for a UseItem request;
    /// otherwise buy mode applies, and a UseItem request with none owned becomes buy-and-use.
    /// </summary>
    void InitParam(Parameter param)
    {
        long count = 0;
        ItemStaticInfo info = null;
        ShopStaticInfo shopInfo = null;
        _titleText = param.titleText;
        _btnText = param.buttonText;
        _descText = param.descText;
        _params = param.useParams;
        _needConfirm = param.needConfirm;
        _confirmContent = param.confirmContent;
        onUseOrBuyCallBack = param.onUseOrBuyCallBack;
        _canZero = param.canZero;
        onSelectItemsCallBack = param.onSelectItemsCallBack;
        // Both lookups try the numeric id first and the string id second.
        if (param.item_id > 0 || !string.IsNullOrEmpty(param.itemID))
        {
            info = ConfigManager.inst.DB_Items.GetItem(param.item_id);
            if (info == null)
            {
                info = ConfigManager.inst.DB_Items.GetItem(param.itemID);
            }
            count = ItemBag.Instance.GetItemCount(info.internalId);
            shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(info.internalId);
            if (count == 0)
            {
                if (shopInfo != null && param.price == 0)
                {
                    id = shopInfo.internalId;
                }
                else
                {
                    id = info.internalId;
                }
            }
            else
            {
                id = info.internalId;
            }
        }

        if (param.shop_id > 0 || !string.IsNullOrEmpty(param.shopID))
        {
            shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(param.shop_id);
            if (shopInfo == null)
            {
                shopInfo = ConfigManager.inst.DB_Shop.GetShopData(param.shopID);
            }
            info = ConfigManager.inst.DB_Items.GetItem(shopInfo.Item_InternalId);
            count = ItemBag.Instance.GetItemCount(info.internalId);
            if (count == 0)
            {
                id = shopInfo.internalId;
            }
            else
            {
                id = info.internalId;
            }
        }

        if (count > 0)
        {
            useItem = param.type == Parameter.Type.UseItem;
            buyAndUse = false;
            // Buying an owned item switches id to the shop entry unless the caller set a price.
            if (!useItem && shopInfo != null && param.price == 0)
            {
                id = shopInfo.internalId;
            }
        }
        else
        {
            buyAndUse = param.type == Parameter.Type.UseItem;
            useItem = false;
        }
        _maxCount = param.maxCount;
        _price = param.price;
        // Each open starts at a count of 1.
        _useCount = 1;
    }

    /// <summary>
    /// False while a plus or minus button is held, so tween-driven bar changes are not snapped back
    /// and typed input does not move the bar.
    /// </summary>
    private bool autoFixProgressBar = true;
    /// <summary>
    /// Drives the hold-to-change animation on whichever bar the button handlers assign.
    /// </summary>
    private ProgressBarTweenProxy proxy = new ProgressBarTweenProxy();
}
