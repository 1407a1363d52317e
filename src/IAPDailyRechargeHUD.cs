/*
 * Drives the on-screen entry button for the daily offer. Each server-clock second it refreshes the
 * button's visibility and the countdown to the UTC day reset. The button is hidden when the
 * feature is switched off or every pack is bought, and pressing it opens the offer popup.
 */
using UnityEngine;
using UI;

public class IAPDailyRechargeHUD : MonoBehaviour
{
    public GameObject m_RootNode;
    public UILabel m_Timer;

	// Use this for initialization
	void Start () {
        UpdateUI();
	}

    void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

    void OnSecondEvent(int serverTimestamp)
    {
        // A full 86400 seconds left marks the first second of a new UTC day, so the local bought
        // list is reset and the button can show again before the server is asked.
        if (NetServerTime.inst.TodayLeftTimeUTC() == 24 * 60 * 60)
        {
            if (IAPDailyRechargePackagePayload.Instance.PurchasedPackageState != null)
            {
                IAPDailyRechargePackagePayload.Instance.PurchasedPackageState.all = false;
                IAPDailyRechargePackagePayload.Instance.PurchasedPackageState.bought.Clear();
            }
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        if (IsDailyPackageAvailable())
        {
            m_RootNode.SetActive(true);
            m_Timer.text = Utils.FormatTime(NetServerTime.inst.TodayLeftTimeUTC(), true, false, true);
        }
        else
        {
            m_RootNode.SetActive(false);
        }
    }

    bool IsDailyPackageAvailable()
    {
        if(IAPDailyRechargePackagePayload.Instance.IsSwitchOff)
        {
            return false;
        }

        if(IAPDailyRechargePackagePayload.Instance.AreAllPackagesPurchased())
        {
            return false;
        }

        return true;
    }

    public void OnIAPDailyRechargeBtnPressed()
    {
        UIManager.inst.OpenPopup("IAP/IAPDailyRechargePopup", null);
        OperationTrace.TraceClick(ClickArea.IAPDailyRecharge);
    }    
}
