/*
 * Skip button. It sets the same flag as the manager's ockey, destroys the first child of the 2D UI
 * camera, terminates the cinematic, then destroys itself.
 */
using UnityEngine;
using System;
using UI;

public class OpeningSkip : MonoBehaviour {

	public void OnClick()
	{
		PlayerPrefsEx.SetInt("openingcinematic",1);
		int count = UIManager.inst.ui2DCamera.transform.childCount;
		if(count > 0)
		{
			Transform tSkip = UIManager.inst.ui2DCamera.transform.GetChild(0);
			tSkip.parent = null;
			UnityEngine.Object.Destroy(tSkip.gameObject);
		}

		OpeningCinematicManager.Instance.Terminate();	
		UnityEngine.Object.Destroy(gameObject);
	}
}
