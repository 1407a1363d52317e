// Stand-in for the NGUI toolkit's UIProgressBar and UISlider: they keep a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected float mValue = 1f;

	/// <summary>The widget that fills up with the value, and the one behind it.</summary>
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}
