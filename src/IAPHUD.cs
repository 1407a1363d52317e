/*
 * Shows a HUD button for the recommended IAP package. Each server second it picks the package by
 * policy and shows a countdown and the group's icon effect. It hides the root when the store is
 * disabled or nothing is recommended. A click opens the recommendation popup and records the
 * click.
 */
using UnityEngine;

public class IAPHUD: MonoBehaviour 
{
    private const string VFX_PATH = "Prefab/IAP/";
    public GameObject m_RootNode;
	public UILabel m_Timer;

    private bool m_Start = false;
    private GameObject m_VFX;
    private string m_VfxName = string.Empty;

	void Start()
	{
        // m_Start makes OnEnable refresh only after the first Start, and Start does the first
        // refresh itself.
        m_Start = true;
        UpdateUI();
	}

	void OnEnable()
	{
        if (m_Start)
        {
            UpdateUI();
        }
		Oscillator.Instance.secondEvent += OnSecondEvent;
    }

	void OnDisable()
	{
        if (Oscillator.IsAvailable)
        {
            // Unsubscribes only while the Oscillator is still available.
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

	public void OnIAPStoreClicked()
	{
        Utils.ShowRecommendIAPPackagePopupByPolicy();

        OperationTrace.TraceClick(ClickArea.IAPRecommendPackage);
	}
#region some privates
    private void OnSecondEvent(int serverTimestamp)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (!Utils.IsIAPStoreEnabled)
        {
            Utils.SetActive(m_RootNode, false);
            return;
        }
        IAPStorePackage package = Utils.GetRecommendedIAPStorePackageByPolicty();
        if (package != null)
        {
            Utils.SetActive(m_RootNode, true);
            m_Timer.text = Utils.FormatTime((int)package.LeftTime);
            SetVFX(package.group.icon);
        }
        else
        {
            DeleteVFX();
            Utils.SetActive(m_RootNode, false);
        }
    }
    
    private void SetVFX(string vfxName)
    {
        // The effect is reloaded only when the group icon changes, not on every tick.
        if (m_VfxName != vfxName)
        {
            DeleteVFX();
            m_VfxName = vfxName;
            m_VFX = AssetManager.Instance.HandyLoad(VFX_PATH + vfxName, typeof(GameObject)) as GameObject;
            if (m_VFX)
            {
                m_VFX = Instantiate(m_VFX) as GameObject;
                m_VFX.transform.parent = m_RootNode.transform;
                m_VFX.transform.localPosition = Vector3.zero;
                m_VFX.transform.localScale = Vector3.one;
            }
        }
    }
    
    private void DeleteVFX()
    {
        // Clearing the name lets the same icon load again after the HUD has been hidden.
        m_VfxName = string.Empty;
        if(m_VFX != null)
        {
            Destroy(m_VFX);
            m_VFX = null;
        }
    }
#endregion
}
