// Stand-in for the NGUI toolkit's UIScrollView: ResetPosition brings the content back to where it
// started. No touch or mouse drags it here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPosition;

	void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	public void ResetPosition()
	{
		transform.localPosition = mStartPosition;
	}
}
