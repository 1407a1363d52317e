using UnityEngine;

/// <summary>
/// Moves a slider step by step while a plus or minus button is held: Play starts the steps in a
/// direction (1 up, -1 down), faster the longer it is held, until Stop or the end of the bar.
/// One step is one unit of MaxSize (or the given share of the bar).
/// </summary>
public class ProgressBarTweenProxy
{
	const float FIRST_DELAY = 0.4f;
	const float MIN_DELAY = 0.05f;

	public UIProgressBar Slider;
	public long MaxSize;

	Coroutine _step;
	int _direction;
	float _per;
	float _delay;

	public void Play(int direction, float per = 0f)
	{
		Stop();
		_direction = direction;
		_per = per;
		_delay = FIRST_DELAY;
		Step();
	}

	public void Stop()
	{
		if (_step != null)
		{
			Utils.StopCoroutine(_step);
			_step = null;
		}
	}

	void Step()
	{
		_step = null;
		if (Slider == null)
			return;
		float per = _per > 0f ? _per : (MaxSize > 0 ? 1f / MaxSize : 0f);
		if (per <= 0f)
			return;
		Slider.value = Slider.value + _direction * per;
		if ((_direction > 0 && Slider.value >= 1f) || (_direction < 0 && Slider.value <= 0f))
			return;
		float delay = _delay;
		_delay = Mathf.Max(MIN_DELAY, _delay * 0.7f);
		_step = Utils.ExecuteInSecs(delay, Step);
	}
}
