/*
 * Shows a HUD entry for a timed link-out activity. Once per server second it checks the window
 * held by HeroLYLinkPayload. While the window is open it shows the root, a countdown and a loaded
 * effect; outside it, it hides both. A click opens the activity URL.
 */
using UnityEngine;

public class HeroLYLinkHUD : MonoBehaviour
{
	private const string vfxPath = "Prefab/HeroLY/";
	public GameObject rootNode;
	public UILabel remainTime;
	
	private GameObject vfxObj;
	private string vfxName = string.Empty;

	private void OnEnable()
	{
		// Removing before adding keeps a single subscription even if OnEnable runs twice without
		// OnDisable; removing a handler that was never added does nothing.
		Oscillator.Instance.secondEvent -= OnSecond;
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
	}
	
	private void OnSecond(int time)
	{
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		if(remainTime != null)
		{
			remainTime.text = Utils.FormatTime(HeroLYLinkPayload.Instance.LinkSkipActivityEndTime - NetServerTime.inst.ServerTimestamp);
		}
		if(HeroLYLinkPayload.Instance.IsLinkSkipAvailable)
		{
			NGUITools.SetActive(rootNode, true);
			SetVFX("event_entry_legendary_treasure");
		}
		else
		{
			if(rootNode.activeInHierarchy)
			{
				NGUITools.SetActive(rootNode, false);
			}
			DeleteVFX();
		}
	}
	
	private void SetVFX(string vfxUsedName)
	{
		// UpdateUI calls this every second, so the effect is loaded and instantiated only when the
		// name changes; DeleteVFX resets the name so a later show loads it again.
		if (vfxName != vfxUsedName)
		{
			DeleteVFX();
			vfxName = vfxUsedName;
			vfxObj = AssetManager.Instance.HandyLoad(vfxPath + vfxName, typeof(GameObject)) as GameObject;
			if (vfxObj != null)
			{
				vfxObj = Instantiate(vfxObj) as GameObject;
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
			Destroy(vfxObj);
			vfxObj = null;
		}
	}
	
	public void OnHeroLYLinkClick()
	{
		if(!string.IsNullOrEmpty(HeroLYLinkPayload.Instance.LinkSkipActivityUrl))
		{
			Application.OpenURL(HeroLYLinkPayload.Instance.LinkSkipActivityUrl);
		}
	}
}
