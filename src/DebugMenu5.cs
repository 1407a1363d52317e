/*
 * Flips a hidden display flag when F5 is released; the two uid fields are only held.
 */
using UnityEngine;

public class DebugMenu5 : MonoBehaviour
{
	private float lastClickTime = 0;
	private bool _isDisplay = false;
	private long ownerUid = 0;
	private long contactUid = 0;

	private void Update()
	{
		if (Time.time - lastClickTime > 0.2f && Input.GetKeyUp(KeyCode.F5))
		{
			_isDisplay = !_isDisplay;
		}
	}
}
