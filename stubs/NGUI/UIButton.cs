// Stand-in for the NGUI toolkit's UIButton: on the OnClick message an enabled button calls its onClick
// list and its placeholder click wiring.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running; null otherwise.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>Colours of the button's widget while hovered, pressed and disabled.</summary>
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	/// <summary>
	/// NGUI switches the button's collider; the stand-in has no colliders on buttons, so the
	/// component's own enabled flag carries the state.
	/// </summary>
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// A placeholder file's click wiring of the button, or its onClick list: an enabled button runs it,
	/// the button being current; a disabled button runs none of it.
	/// </summary>
	void OnWiredClick(System.Action call)
	{
		if (!isEnabled)
			return;
		UIButton previous = current;
		current = this;
		call();
		current = previous;
	}

	protected virtual void OnClick()
	{
		OnWiredClick(() => EventDelegate.Execute(onClick));
	}
}
