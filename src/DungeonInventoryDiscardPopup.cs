/*
 * Lets the player choose how many units of one dungeon bag item to discard, from 1 up to the
 * amount passed in. The chosen count lives in _useCount and is kept in sync across the progress
 * bar, the text input and the weight label by RefreshProgressBar. Holding the add or remove
 * buttons hands the bar to a ProgressBarTweenProxy. The autoFix and autoFixProgressBar flags keep
 * bar callbacks from overwriting the count or snapping the bar while the text input or a tween is
 * driving it. OnBuyItem sends the discard request with the item's internal id and count, and
 * closes the popup on success.
 */
using PrivetorRemote.Models;
using System;
using UnityEngine;
using UI;

public class DungeonInventoryDiscardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long item_id;
        public long amount;
        public Action<bool, System.Object> onUseOrBuyCallBack;
    }

    public const string POPUP_TYPE = "DragonKnight/DungeonInventoryDiscardPopup";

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
    public UILabel weight;

    private int id;
    private bool useOne = false;
    private bool buyAndUse = false;
    public Action<bool, System.Object> onUseOrBuyCallBack;
    private ItemStaticInfo ItemInfo;
    private int MaxCount;

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        InitParam(param);
        UpdateUI();
    }

    private int _useCount = 1;
    /// <summary>
    /// The setter ignores values that are unchanged, below 1 or above MaxCount, so the bar
    /// refreshes only on a real in-range change.
    /// </summary>
    private int UseCount 
    {
        get
        {
            return _useCount;
        }
        set
        {
            if (_useCount != value && value > 0 && value <= MaxCount)
            {
                _useCount = value;

                RefreshProgressBar();
            }
        }
    }

    public void OnAddItemDownHandler()
    {
        // While held, snapping in OnProgressBarChange is off and the proxy drives the bar with
        // direction 1 up to MaxCount.
        proxy.Slider = progressBar;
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
        proxy.Slider = progressBar;
        autoFixProgressBar = false;
        // The second argument is one unit as a bar fraction, e.g. 0.25 when MaxCount is 4.
        float per = 1.0f / MaxCount;
        proxy.MaxSize = MaxCount;
        proxy.Play(-1, per);
    }

    public void OnRemoveItemUpHandler()
    {
        // Releasing the button lets OnProgressBarChange snap a zero bar back to one unit again.
        autoFixProgressBar = true;
        proxy.Stop();
    }

    private UIProgressBar ProgressBar
    {
        get
        {
            return progressBar;
        }
    }

    private bool useItem = true;
    private bool autoFix = true;
    private ProgressBarTweenProxy proxy = new ProgressBarTweenProxy();
    private bool autoFixProgressBar = true;

    private void UpdateUI()
    {
        ItemStaticInfo info = ItemInfo;
        NGUITools.SetActive(useContent, true);
        icon.SetData(info.ImagePath, new string[] { info.LocName });
        // Shows the cap after the input, e.g. "/5".
        maxCountLabel.text = "/" + MaxCount;
        title.text = I2.Loc.ScriptLocalization.Get("item_uppercase_use_item_title");
        // While autoFix is false, OnProgressBarChange leaves _useCount alone; RefreshProgressBar
        // sets it back to true when done.
        autoFix = false;
        RefreshProgressBar();
    }

    private int ShopItemPrice
    {
        get
        {
            var shop = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(id);
            int price = ItemBag.Instance.GetShopItemPrice(shop.ID);
            return UseCount * price;
        }
    }

    private void RefreshProgressBar(bool needToChangeBar = true)
    {
        if (useItem)
        {
			if (needToChangeBar) {
                // The bar is the count as a fraction of the cap, e.g. 3 of 4 gives 0.75, clamped
                // to 0..1.
                progressBar.value = Mathf.Clamp01(_useCount * 1.0f / MaxCount);
			}
            inputCountLabel.value = _useCount.ToString();
            // Weight shown is count times per-unit weight, e.g. 3 × 20 = 60.
            weight.text = Utils.FormatThousands((_useCount * ItemInfo.DungeonWeight).ToString());
        }
        autoFix = true;
    }

    public void OnProgressBarChange()
    {
		// The bar is mapped back to a count, e.g. 0.6 × 4 = 2.4 rounds to 2; results below 1
		// become 1 and above MaxCount become MaxCount.
		int count = Mathf.RoundToInt(ProgressBar.value * MaxCount);
		if(count <= 0) {
			count = 1;
			if(autoFixProgressBar) {
				// Moves the bar back to one unit only when no hold button is active, so a running
				// tween isn't fought.
				ProgressBar.value = count*1.0f/MaxCount;
			}

		}
		if(count > MaxCount) {
			count = MaxCount;
		}
        if (autoFix)
        {
			_useCount = count;
        }
		// Passes false so the bar isn't written back while it is the source of the change.
		RefreshProgressBar(false);
    }

    public UIInput TextInput
    {
        get
        {
            return inputCountLabel;
        }
    }

    public void OnTextInputCommit() {
        // Commit clamps hard: unparsable text or values below 1 become 1, and values above
        // MaxCount become MaxCount, e.g. 9 with a cap of 5 gives 5.
        int count = 1;
        if(!int.TryParse(TextInput.value, out count)) {
            count = 1;
        }
        if(count <= 0) {
            count = 1;
        }
        if(count > MaxCount) {
            count = MaxCount;
        }
        _useCount = count;
        autoFix = false;
        // The bar is moved only when no hold button is active.
        RefreshProgressBar(autoFixProgressBar);
    }

	/// <summary>
	/// Runs while typing. Unparsable text and values below 1 are skipped so the field can be edited mid-entry,
	/// and values are capped at MaxCount.
	/// </summary>
	public void OnTextInputHandler()
	{
        int count = 1;
        if (!int.TryParse(TextInput.value, out count))
            return;
		if (count <= 0)
			return;
		
        if(count > MaxCount)
        {
            count = MaxCount;
        }
		_useCount = count;
        autoFix = false;
        RefreshProgressBar(autoFixProgressBar);
	}

    public void OnUseItem()
    {
        ItemBag.Instance.UseItem(id, UseCount, null, UseCallBack);
    }
    public void OnBuyAndUseItem()
    {
        if (ShopItemPrice > PlayerData.inst.hostPlayer.Currency)
        {
            OperationTrace.TraceClickGetMoreButton(name);
            OnCloseHandler();
            Utils.ShowNotEnoughGoldTip();
            return;
        }
        ItemBag.Instance.BuyAndUseShopItem(id, UseCount, null, UseCallBack);
    }
    /// <summary>
    /// Forwards the result to any registered callback and then closes the popup whether or not the
    /// call succeeded.
    /// </summary>
    private void UseCallBack(bool success,object result)
    {
        if (onUseOrBuyCallBack != null)
        {
            onUseOrBuyCallBack(success, result);
        }
        OnCloseHandler();
    }

	public void OnBuyItem()
	{
        // Sends the internal item id and the current count; the popup closes only on a successful
        // result and stays open otherwise.
        RequestManager.inst.SendRequest("dragonKnight:discardBagItem", Utils.Hash(
			"item", ItemInfo.internalId,
			"count", _useCount),
        delegate (bool result, object data) {
            if (result) {
                UIManager.inst.ClosePopup(ID);
            }
        });
	}

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Dropping the callback on close keeps a later use from notifying a stale caller.
        onUseOrBuyCallBack = null;
    }

    private void InitParam(Parameter param)
    {
        this.ItemInfo = ConfigManager.inst.DB_Items.GetItem(param.item_id);
        // The long amount is cast to int to become the count cap.
        this.MaxCount = (int)param.amount;
        onUseOrBuyCallBack = param.onUseOrBuyCallBack;
    }
}
