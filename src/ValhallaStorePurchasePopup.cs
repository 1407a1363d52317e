/*
 * Lets the player pick a quantity of one item to buy with their own coins or, in restock mode, to
 * add to the group store with shared crystals, and then sends that request. OnShow works out the
 * largest count allowed and stores it minus one in the tween proxy's MaxSize, so slider values 0
 * to 1 map to counts 1 to MaxSize + 1. The slider, the held +/- buttons and the text input each
 * recompute _buyCount and refresh the count and total-cost labels. OnItemBuyPressed posts that
 * count to the matching server action and closes the popup on success.
 */
using System;
using System.Collections;
using UnityEngine;
using UI;

public class ValhallaStorePurchasePopup : Popup
{
    [SerializeField] UILabel _labelTitle;
    [SerializeField] UILabel _labelItemDescription;
    [SerializeField] ItemIconRenderer _itemIcon;
    [SerializeField] UITexture _textureCoin;
    [SerializeField] UILabel _labelCoinCount;
    [SerializeField] UIButton _buttonBuy;

    [SerializeField] UIProgressBar _progressBar;
    [SerializeField] UILabel _labelInputCount;
    [SerializeField] UIInput _inputBuyCount;
    private AllianceHeroHallShopInfo _shopInfo;
    /// <summary>
    /// The quantity the request sends; the slider and text handlers keep it up to date.
    /// </summary>
    private int _buyCount = 0;
    /// <summary>
    /// An extra cap in buy mode only; it stays 0 if the caller leaves it unset.
    /// </summary>
    private long _maxCount = 0;
    private bool _isPick2Store = false;
    /// <summary>
    /// False while a +/- button is held and the tween drives the slider, so OnInputChange does not
    /// push the slider back during the tween.
    /// </summary>
    private bool _autoFix = true;

    readonly private ProgressBarTweenProxy _proxy = new ProgressBarTweenProxy();
    /// <summary>
    /// Added to the slider step to get a count: 1 normally, and 0 when nothing is affordable so the
    /// count can reach 0.
    /// </summary>
    private int _proxyMinSize = 1;

    public class Parameter : Popup.PopupParameter
    {
        public bool isPick2Store;
        public AllianceHeroHallShopInfo shopInfo= null;
        /// <summary>
        /// Ignored in restock mode; in buy mode the count cannot exceed it.
        /// </summary>
        public long maxCount;
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;

        if (parameter != null)
        {
            _isPick2Store = parameter.isPick2Store;
            _shopInfo = parameter.shopInfo;
            _maxCount = parameter.maxCount;
        }
        
        if(_shopInfo != null)
        {
            if(_isPick2Store && PlayerData.inst.allianceData != null)
            {
                // Integer division gives how many fit; for example, 950 crystals at price 200
                // gives 4, so MaxSize is 3 and counts run from 1 to 4.
                _proxy.MaxSize = PlayerData.inst.allianceData.SacrificeCrystal / _shopInfo.sacrificeCrystalPrice - 1;
            }
            else
            {
                // Buy mode is capped by both the player's coins and maxCount; for example, 1000
                // coins at 300 each with maxCount 2 gives min(3, 2) - 1 = 1.
                _proxy.MaxSize = Math.Min(PlayerData.inst.userData.ValorCoin / _shopInfo.valorCoinPrice, _maxCount) - 1;

            }

            // A negative MaxSize means not even one is affordable. With the offset at 0, the
            // slider handler then yields count 0 and the buy button is disabled.
            if(_proxy.MaxSize < 0)
            {
                _proxyMinSize = 0;
            }
            else  if (_proxy.MaxSize >= 1)
            {
                // Reached only when at least two are affordable, and the input then starts at 1.
                // With exactly one affordable (MaxSize 0), neither branch runs.
                _progressBar.value = 0f;
                _inputBuyCount.value = "1";
            }
        }

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }


    /// <summary>
    /// Maps the slider position to a count as round(MaxSize × value) + offset; for example, MaxSize
    /// 4 with value 0.5 gives 2 + 1 = 3, and value 1 gives 5. The count goes to the label and
    /// input, and the total cost shown is count × unit price in the active mode's currency.
    /// </summary>
    public void OnSliderValueChanged()
    {
        _buyCount = _proxy.MaxSize >=0 ?  Mathf.RoundToInt(_proxy.MaxSize * _progressBar.value) + _proxyMinSize : 0;
        _labelInputCount.text = _buyCount.ToString();
        _inputBuyCount.value = _buyCount.ToString();
        if (_isPick2Store)
        {
            _labelCoinCount.text = (_buyCount * _shopInfo.sacrificeCrystalPrice).ToString();
        }
        else
        {
            _labelCoinCount.text = (_buyCount * _shopInfo.valorCoinPrice).ToString();
        }
        _buttonBuy.isEnabled = _buyCount > 0;
    }

    /// <summary>
    /// Holding minus starts the proxy tween downward unless the count is already at its minimum.
    /// Releasing the button stops the tween and turns _autoFix back on.
    /// </summary>
    public void OnSliderSubtractBtnDown()
    {
        if (_buyCount <= _proxyMinSize)
        {
            return;
        }

        _autoFix = false;
        _proxy.Slider = _progressBar;
        _proxy.Play(-1);
    }

    public void OnSliderSubtractBtnUp()
    {
        _autoFix = true;
        _proxy.Stop();
    }

    /// <summary>
    /// Plus works the same way upward and refuses once the count reaches the top, MaxSize + 1.
    /// </summary>
    public void OnSliderPlusBtnDown()
    {
        if(_buyCount >= _proxy.MaxSize + 1)
        {
            return;
        }

        _autoFix = false;
        _proxy.Slider = _progressBar;
        _proxy.Play(1);
    }

    public void OnSliderPlusBtnUp()
    {
        _autoFix = true;
        _proxy.Stop();
    }

    /// <summary>
    /// Parses the typed text into a count. Text that is not a number gives 0, and a value beyond
    /// the int range gives int.MaxValue.
    /// </summary>
    public void OnInputChange()
    {
        if (_shopInfo == null)
        {
            return;
        }

        try
        {
            _buyCount = Convert.ToInt32(_inputBuyCount.value);
        }
        catch (FormatException)
        {
            _buyCount = 0;
        }
        catch (OverflowException)
        {
            _buyCount = int.MaxValue;
        }
        finally
        {
            // Clamps the count into the slider offset to MaxSize + 1. For example, with MaxSize 4,
            // "abc" ends as 1 and a huge number ends as 5; with nothing affordable it ends as 0.
            _buyCount = Mathf.Clamp(_buyCount, _proxyMinSize, (int)_proxy.MaxSize + 1);
            if (_autoFix)
            {
                // Reverses the slider mapping: (count - 1) / MaxSize, so count 3 with MaxSize 4
                // gives 0.5. The top count gets exactly 1.0, which also avoids 0/0 when MaxSize is
                // 0.
                if(_buyCount - 1 == _proxy.MaxSize)
                {
                    _progressBar.value = 1.0f;
                }
                else
                {
                    _progressBar.value = (_buyCount - 1) / (float)_proxy.MaxSize;
                }
            }

            // Writing the value back normalises the text; for example, "007" shows as 7.
            _inputBuyCount.value = _buyCount.ToString();
            _labelInputCount.text = _buyCount.ToString();
            if (_isPick2Store)
            {
                _labelCoinCount.text = (_buyCount * _shopInfo.sacrificeCrystalPrice).ToString();
            }
            else
            {
                _labelCoinCount.text = (_buyCount * _shopInfo.valorCoinPrice).ToString();
            }
            _buttonBuy.isEnabled = _buyCount > 0;
        }
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// The buy button is disabled before sending so it cannot be pressed twice during the request.
    /// A successful reply closes the popup, guarded by this != null in case the popup object was
    /// destroyed meanwhile; a failed request enables the button again, so the player can retry.
    /// </summary>
    public void OnItemBuyPressed()
    {
        if (_shopInfo == null)
        {
            return;
        }
        _buttonBuy.isEnabled = false;

        Hashtable postData = new Hashtable();
        postData["internalId"] = _shopInfo != null ? _shopInfo.internalId : 0;
        postData["quantity"] = _buyCount;
        postData["store_type"] = "hallvalor";
        if (_isPick2Store)
        {
            if(ValhallaPayload.Instance.HasValhallaStorePickPermission())
            {
                 // A restock request is sent only while the player has pick permission; otherwise
                 // a toast is shown and nothing is sent.
                 MessageHub.inst.GetPortByAction("AllianceStore:addItemToStore").SendRequest(postData, (bool ret, object data) =>
                {
                    if (ret && this != null)
                    {
                        OnClosePressed();
                    }
                    else if (this != null)
                    {
                        _buttonBuy.isEnabled = true;
                    }
                });
            }
            else
            {
                UIManager.inst.toast.Show("Insufficient Purcase Permission!" , null , 3, false);
            }
        }
        else
        {
            MessageHub.inst.GetPortByAction("AllianceStore:buyAllianceStoreItem").SendRequest(postData, (bool ret, object data) =>
            {
                if (ret && this != null)
                {
                    // Plays the collect effect for the bought item and quantity before closing.
                    DicePayload.Instance.ShowCollectEffect(_shopInfo.itemId, _buyCount);
                    OnClosePressed();
                }
                else if (this != null)
                {
                    _buttonBuy.isEnabled = true;
                }
            });
        }

    }

    /// <summary>
    /// Fills the item title, description and quality colour, and shows the currency icon for the
    /// active mode.
    /// </summary>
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
            _labelTitle.text = info.LocName;
            _labelItemDescription.text = info.LocDescription;
            EquipmentManager.Instance.ConfigQualityLabelWithColor(_labelTitle, info.Quality);
        }
        if(_isPick2Store)
        {
            BuilderFactory.Instance.HandyBuild(_textureCoin, ValhallaPayload.Instance.SacrificeCrystalImagePath, null, true, true);
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(_textureCoin, ValhallaPayload.Instance.ValorCoinImagePath, null, true, true);
        }
    }
}
