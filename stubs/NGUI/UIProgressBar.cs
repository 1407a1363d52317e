// Stand-in for the NGUI toolkit's UIProgressBar and UISlider: they keep a value from 0 to 1; a
// change calls the onChange list (once at start too, as NGUI does), a placeholder's click wiring
// among it.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	[SerializeField] protected float mValue = 1f;

	/// <summary>The widget that fills up with the value, and the one behind it.</summary>
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return mValue; }
		set
		{
			float before = mValue;
			mValue = Mathf.Clamp01(value);
			if (mValue != before)
				Changed();
		}
	}

	void Start()
	{
		Changed();
	}

	void Changed()
	{
		if (current != null)
			return;
		current = this;
		EventDelegate.Execute(onChange);
		SendMessage("OnWiredChange", null, SendMessageOptions.DontRequireReceiver);
		current = null;
	}

	/// <summary>A placeholder file's click wiring of a bar is part of its onChange list, so a tap runs none of it.</summary>
	void OnWiredClick(System.Action call)
	{
	}
}

public class UISlider : UIProgressBar
{
}
