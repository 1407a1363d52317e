// Stand-in for the NGUI toolkit's UIButton: on the OnClick message an enabled button calls its onClick
// list.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// NGUI switches the button's collider; the stand-in has no colliders on buttons, so the
	/// component's own enabled flag carries the state.
	/// </summary>
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
