// Stand-in for the NGUI toolkit's UIDragScrollView: presses and drags on its object move the scroll
// view it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null)
			scrollView = GetComponentInParent<UIScrollView>();
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled)
			scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled)
			scrollView.Drag(delta);
	}
}
