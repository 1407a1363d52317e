/*
 * Popup for choosing how many of one emblem item go into the smelter. OnShow reads the emblem from
 * the Parameter, caps the count at the manager's available count and sets the slider to the
 * already-picked amount, at least 1. The slider, the plus and minus buttons that tween it through
 * a ProgressBarTweenProxy, and the typed input all set _pickedCount. The use button hands that
 * count to the manager and pushes a smelt-data change before closing.
 */
using UnityEngine;
using UI;

public class DragonEmblemSmeltPickPopup : Popup {
	public class Parameter : PopupParameter { public DragonEmblemInfo emblemInfo; }
	
	[SerializeField]private ItemIconRenderer _itemIcon;

	[SerializeField]private UIButton _buttonUse;
	[SerializeField]private UIProgressBar _progressBar;
	[SerializeField]private UILabel _labelInputCount;
	[SerializeField]private UIInput _inputUseCount;
	[SerializeField]private UILabel _labelInputMaxCount;

	private DragonEmblemInfo _emblemInfo;
	private int _proxyMinSize = 0;
	private int _pickedCount = 0;
	private bool _autoFix = true;
	private ProgressBarTweenProxy _proxy = new ProgressBarTweenProxy ();
	
	public override void OnShow(UIControler.UIParameter orgParam){
		base.OnShow (orgParam);
		Parameter param = orgParam as Parameter;
		if(param != null) {
			_emblemInfo = param.emblemInfo;
		}
		if(_emblemInfo != null){
			// Even with nothing picked yet the slider starts at one item: with 8 available it is
			// set to 1/8 = 0.125.
			long pickedCount = System.Math.Max(DragonEmblemManager.Instance.GetSmelterPickedCount(_emblemInfo.itemID), 1);
			_proxy.MaxSize = DragonEmblemManager.Instance.GetAvailableEmblemCount(_emblemInfo.itemID);
			// With MaxSize 0 the slider keeps its previous position, avoiding a division by zero.
			if(_proxy.MaxSize < 0) {
				_proxyMinSize = 0;
			}
			else if(_proxy.MaxSize > 0) {
				_progressBar.value = pickedCount*1.0f/_proxy.MaxSize;
			}
			_labelInputMaxCount.text = "/" + _proxy.MaxSize.ToString();
		}
		UpdateUI ();
	}

	public override void OnHide(UIControler.UIParameter orgParam){
		base.OnHide (orgParam);
	}

	public void OnSliderValueChanged()
	{
		// The count is MaxSize times the slider value, rounded: 8 available at 0.44 gives
		// round(3.52) = 4. A negative MaxSize gives 0.
		_pickedCount = _proxy.MaxSize >= 0 ? Mathf.RoundToInt(_proxy.MaxSize * _progressBar.value) + _proxyMinSize: 0;
		_labelInputCount.text = _pickedCount.ToString ();
	}

	public void OnSliderSubtractBtnDown()
	{
		// While a plus or minus button is held, OnInputChange leaves the slider position alone.
		_autoFix = false;
		_proxy.Slider = _progressBar;
		_proxy.Play (-1);
	}

	public void OnSliderSubtractBtnUp()
	{
		_autoFix = true;
		_proxy.Stop ();
	}

	public void OnSliderPlusBtnDown()
	{
		_autoFix = false;
		_proxy.Slider = _progressBar;
		_proxy.Play (1);
	}
	
	public void OnSliderPlusBtnUp()
	{
		_autoFix = true;
		_proxy.Stop ();
	}
	
	public void OnInputChange()
	{
		if (_emblemInfo == null) {
			return;
		}
		int value = 0;
		try
		{
			// Text that isn't a number counts as 0 and a number too large for int counts as
			// int.MaxValue; the finally block then clamps to 0..MaxSize (e.g. "999" with 8
			// available becomes 8) and writes the result back to the input.
			value = System.Convert.ToInt32(_inputUseCount.value);
		}catch (System.FormatException)
		{
			value = 0;
		}catch (System.OverflowException)
		{
			value = int.MaxValue;
		}finally
		{
			_pickedCount = Mathf.Clamp(value, 0, (int)_proxy.MaxSize);
			if(_autoFix) {
				// A MaxSize of 0 puts the slider at 0 instead of dividing by zero.
				_progressBar.value = _proxy.MaxSize > 0 ? _pickedCount*1.0f/_proxy.MaxSize : 0f;
			}
			_inputUseCount.value = _pickedCount.ToString();
			_labelInputCount.text = _pickedCount.ToString();
		}
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
	
	public void OnItemUsePressed()
	{
		if (_emblemInfo == null) {
			return;
		}
		DragonEmblemManager.Instance.AddSmelterPickedCount (_emblemInfo.itemID, _pickedCount);
		DragonEmblemManager.Instance.PushSmelterDataChange (_emblemInfo);
		OnClosePressed ();
	}


	void UpdateUI() {
		if (_emblemInfo == null) {
			return;
		}
		_itemIcon.SetData (_emblemInfo.itemID);
	}
}
