/*
 * Flips a hidden display flag when F3 is released, once 0.2 seconds have passed since
 * lastClickTime.
 */
using UnityEngine;

public class DebugMenu3 : MonoBehaviour
{
    private float lastClickTime = 0;
    private bool _isDisplay = false;
    private string checkID = string.Empty;
    private int _checkInternalId = 0;

	void Start()
	{
	}

	private void Update()
	{
		if (Time.time - lastClickTime > 0.2f && Input.GetKeyUp(KeyCode.F3))
		{
			_isDisplay = !_isDisplay;
		}
	}
}
