using UnityEngine;

/// <summary>
/// Fades the SpriteRenderers under its object out and back in; the colours they had when the
/// tweener was added are the ones it returns to.
/// </summary>
public class SpriteRenderColorTweener : MonoBehaviour
{
	public float duration = 0.3f;

	private SpriteRenderer[] _renderers;
	private Color[] _originalColors;
	private float _alpha = 1f;
	private float _targetAlpha = 1f;

	private void Awake()
	{
		_renderers = GetComponentsInChildren<SpriteRenderer>(true);
		_originalColors = new Color[_renderers.Length];
		for (int i = 0; i < _renderers.Length; i++)
		{
			_originalColors[i] = _renderers[i].color;
		}
	}

	/// <summary>Fades out.</summary>
	public void Hide()
	{
		_targetAlpha = 0f;
	}

	/// <summary>Fades back to the original colours.</summary>
	public void Show()
	{
		_targetAlpha = 1f;
	}

	public void QuickHide()
	{
		_targetAlpha = 0f;
		Apply(0f);
	}

	/// <summary>Back to the original colours at once.</summary>
	public void Back()
	{
		_targetAlpha = 1f;
		Apply(1f);
	}

	private void Update()
	{
		if (_alpha != _targetAlpha)
		{
			float step = duration > 0f ? Time.deltaTime / duration : 1f;
			Apply(Mathf.MoveTowards(_alpha, _targetAlpha, step));
		}
	}

	private void Apply(float alpha)
	{
		_alpha = alpha;
		for (int i = 0; i < _renderers.Length; i++)
		{
			if (_renderers[i] != null)
			{
				Color color = _originalColors[i];
				color.a *= alpha;
				_renderers[i].color = color;
			}
		}
	}
}
