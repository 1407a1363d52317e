using System;
using UnityEngine;

/// <summary>
/// Picks a count between a minimum and a maximum with a slider and step buttons; the label shows
/// the count. onValueChanged gets the new count each time it changes.
/// </summary>
public class StandardProgressBar : MonoBehaviour
{
	public UISlider slider;
	public UILabel countLabel;

	public event Action<long> onValueChanged;

	private long _min;
	private long _max;
	private long _current;

	public long CurrentCount
	{
		get { return _current; }
	}

	/// <summary>
	/// Sets the range and starts at the minimum, or at 0 when there is nothing to pick from
	/// (max below min).
	/// </summary>
	public void Init(long min, long max)
	{
		_min = min;
		_max = max;
		SetCount(max < min ? 0 : min);
	}

	/// <summary>
	/// The slider moved (NGUI's onChange).
	/// </summary>
	public void OnSliderChange()
	{
		if (_max <= _min)
			return;
		SetCount(_min + (long)Mathf.Round(slider.value * (_max - _min)));
	}

	public void OnAddClick()
	{
		if (_current < _max)
			SetCount(_current + 1);
	}

	public void OnMinusClick()
	{
		if (_current > _min)
			SetCount(_current - 1);
	}

	private void SetCount(long count)
	{
		bool changed = count != _current;
		_current = count;
		slider.value = _max > _min ? (float)(count - _min) / (_max - _min) : 1f;
		countLabel.text = count.ToString();
		if (changed && onValueChanged != null)
			onValueChanged(count);
	}
}
