/*
 * Flips a hidden display flag when F4 is released; nothing else changes.
 */
using UnityEngine;

public class DebugMenu4 : MonoBehaviour
{
	private float lastClickTime = 0;
	private bool _isDisplay = false;

	private void Update()
	{
		if (Time.time - lastClickTime > 0.2f && Input.GetKeyUp(KeyCode.F4))
		{
			_isDisplay = !_isDisplay;
		}
	}
}
