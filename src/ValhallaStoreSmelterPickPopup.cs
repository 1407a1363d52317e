/*
 * Lets the player choose how many units of one item to add to the exchange, using a slider moved
 * by held plus and minus buttons or by typed input. The limit is the bag count minus what is
 * already picked. Confirming adds the count to the shared picks and raises the change event, so
 * the dialog and the slots redraw.
 */
using System;
using DB;
using UI;
using UnityEngine;

public class ValhallaStoreSmelterPickPopup : Popup
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UIButton _buttonUse;
    [SerializeField] private UIProgressBar _progressBar;
    [SerializeField] private UILabel _labelInputCount;
    [SerializeField] private UIInput _inputUseCount;
    [SerializeField] private UILabel _labelInputMaxCount;
    /// <summary>
    /// Set from the show parameter. If a later show passes no parameter, the previous row is kept.
    /// </summary>
    private AllianceHeroHallSmelterInfo _smelterInfo;
    private int _proxyMinSize;
    /// <summary>
    /// The count that OnItemUsePressed adds to the picks.
    /// </summary>
    private int _pickedCount;
    private ProgressBarTweenProxy _proxy = new ProgressBarTweenProxy();
    /// <summary>
    /// False while a plus or minus button is held, so the input handler does not move the slider
    /// during the tween.
    /// </summary>
    private bool _autoFix = true;

    public class Parameter : Popup.PopupParameter
    {
        public AllianceHeroHallSmelterInfo smelterInfo;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter parameter = orgParam as Parameter;
        if (parameter != null)
        {
            _smelterInfo = parameter.smelterInfo;
        }
        if (_smelterInfo != null)
        {
            // Example: 10 in the bag with 4 already picked gives a limit of 6.
            _proxy.MaxSize = ItemBag.Instance.GetItemCount(_smelterInfo.disbandItemId) - ValhallaPayload.Instance.GetSmelterPickedCount(_smelterInfo.disbandItemId);
            if (_proxy.MaxSize <= 0)
            {
                _proxyMinSize = 0;
                _pickedCount = 0;
                _labelInputCount.text = _pickedCount.ToString();
                _buttonUse.isEnabled = false;
            }
            else if (_proxy.MaxSize > 0)
            {
                // The slider starts at one unit. With a limit of 6 the value is 1/6, and
                // RoundToInt(6 × 1/6) = 1.
                _progressBar.value = 1.0f / _proxy.MaxSize;
            }
            _labelInputMaxCount.text = "/" + _proxy.MaxSize;
        }
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnSliderValueChanged()
    {
        // Example: limit 6 and slider 0.5 give RoundToInt(3) = 3, plus _proxyMinSize.
        _pickedCount = _proxy.MaxSize >= 0 ? Mathf.RoundToInt(_proxy.MaxSize * _progressBar.value) + _proxyMinSize : 0;
        _labelInputCount.text = _pickedCount.ToString();
        _inputUseCount.value = _pickedCount.ToString();
        _buttonUse.isEnabled = (_pickedCount > 0);
    }

    public void OnSliderSubtractBtnDown()
    {
        // Holding the button plays the proxy toward lower values. Releasing it stops the proxy and
        // turns input syncing back on.
        _autoFix = false;
        _proxy.Slider = _progressBar;
        _proxy.Play(-1);
    }

    public void OnSliderSubtractBtnUp()
    {
        _autoFix = true;
        _proxy.Stop();
    }

    public void OnSliderPlusBtnDown()
    {
        _autoFix = false;
        _proxy.Slider = _progressBar;
        _proxy.Play(1);
    }

    public void OnSliderPlusBtnUp()
    {
        _autoFix = true;
        _proxy.Stop();
    }

    public void OnInputChange()
    {
        if (_smelterInfo == null)
        {
            return;
        }
        // Text that cannot be parsed becomes 0 and overflow becomes int.MaxValue. The finally
        // block then always clamps and writes the value back.
        int count = 0;
        try
        {
            count = Convert.ToInt32(_inputUseCount.value);
        }
        catch (System.FormatException)
        {
            count = 0;
        }
        catch (OverflowException)
        {
            count = int.MaxValue;
        }
        finally
        {
            // Example: limit 6 and typed 20 give a clamp to 7, the slider set to 7/6 when syncing,
            // and then a cap down to 6. Typed 0 or blank becomes 1.
            _pickedCount = Mathf.Clamp(count, 1, (int)_proxy.MaxSize + 1);
            if (_autoFix)
            {
                _progressBar.value = _pickedCount / (float)_proxy.MaxSize;
            }
            if (_pickedCount > _proxy.MaxSize)
            {
                _pickedCount = (int)_proxy.MaxSize;
            }
            _inputUseCount.value = _pickedCount.ToString();
            _labelInputCount.text = _pickedCount.ToString();
            _buttonUse.isEnabled = (_pickedCount > 0);
        }
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnItemUsePressed()
    {
        if (_smelterInfo == null)
        {
            return;
        }
        // The count is added first and the change event is raised afterwards, so listeners read
        // the updated dictionary.
        ValhallaPayload.Instance.AddSmelterPickedCount(_smelterInfo.disbandItemId, _pickedCount);
        ValhallaPayload.Instance.PushSmelterDataChange(_smelterInfo);
        OnClosePressed();
    }

    private void UpdateUI()
    {
        if (_smelterInfo == null)
        {
            return;
        }
        _itemIcon.SetData(_smelterInfo.disbandItemId);
    }
}
