/*
 * Drives the on-screen event entry: once per server second it updates the countdown to the event's
 * end and shows or hides the entry as the payload allows. While the entry is shown it keeps one
 * theme effect instance under the root, reloading it only when the theme's effect name changes.
 * Clicking the entry opens the first lottery scene.
 */
using UnityEngine;

public class LotteryDiyHUD : MonoBehaviour {

	public GameObject rootNode;
	public UILabel remainTime;

	private const string vfxPath = "Prefab/LotteryDiy/";
	private GameObject vfxObj = null;
	private string vfxName = string.Empty;

	private void OnEnable()
	{
		// Removing the handler before adding it keeps repeated enables from subscribing twice.
		Oscillator.Instance.secondEvent -= OnSecondEvent; 
		Oscillator.Instance.secondEvent += OnSecondEvent;
	}

	private void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecondEvent;
	}

	private void OnSecondEvent(int time)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (remainTime != null)
		{
			// Seconds left = event end minus the current server timestamp, both in the server's
			// time base.
			long remainSecond = LotteryDiyPayload.Instance.LotteryData.EndTime - NetServerTime.inst.ServerTimestamp;
			remainTime.text = Utils.FormatTime(remainSecond, true, false, true);
		}

		if (LotteryDiyPayload.Instance.CanLotteryShow())
		{
			NGUITools.SetActive (rootNode, true);
			SetVFX (LotteryDiyPayload.Instance.LotteryData.ThemeEffect);
		}
		else
		{
			if (rootNode.activeInHierarchy) {
				NGUITools.SetActive (rootNode, false);
			}
			DeleteVFX ();
		}
	}

	/// <summary>
	/// Keyed by name, so a per-second call with the same theme is free; DeleteVFX clears the name,
	/// which makes the next show load the effect again.
	/// </summary>
	private void SetVFX(string vfxUsedName)
	{
		if (vfxName != vfxUsedName)
		{
			DeleteVFX ();

			vfxName = vfxUsedName;

			vfxObj = AssetManager.Instance.HandyLoad (vfxPath + vfxName, typeof(GameObject)) as GameObject;
			if (vfxObj != null)
			{
				vfxObj = UnityEngine.Object.Instantiate (vfxObj) as GameObject;
				vfxObj.transform.parent = rootNode.transform;
				vfxObj.transform.localPosition = Vector3.zero;
				vfxObj.transform.localScale = Vector3.one;
			}
		}
	}

	private void DeleteVFX()
	{
		vfxName = string.Empty;
		if (vfxObj != null)
		{
			UnityEngine.Object.Destroy (vfxObj);
			vfxObj = null;
		}
	}

	public void OnEntranceClicked()
	{
		LotteryDiyPayload.Instance.ShowFirstLotteryScene ();
		OperationTrace.TraceClick (ClickArea.Lottery);
	}
}
