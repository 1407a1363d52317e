/*
 * HUD button for the recharge rebate event, refreshed once a second from IapRebatePayload. It
 * shows the button only while the event window is open and the IAP store is enabled. It shows a
 * badge when a reward can be collected, and it displays the time left.
 */
using UnityEngine;

public class IapRebateHUD : MonoBehaviour
{
	public GameObject rootNode;
	public GameObject tipInfoNode;
    public UILabel tipInfoCount;
	public UILabel timeText;
    private bool start = false;
	private bool requestDataFlag = false;
	
    void Start()
	{
		start = true;
		rootNode.SetActive(false);
		
        UpdateUI();
    }

	void OnEnable()
	{
		// OnEnable runs before the first Start, so the start flag skips UpdateUI until Start has
		// run.
		if (start)
		{
			UpdateUI();
		}
			
		// Removing the handler before adding it keeps it from being subscribed twice.
		Oscillator.Instance.secondEvent -= OnSecondEvent;
		Oscillator.Instance.secondEvent += OnSecondEvent;
	}

	void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecondEvent;
	}

	void OnSecondEvent (int time)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (IapRebatePayload.Instance.CanShowIapRebateHUD && Utils.IsIAPStoreEnabled)
		{
            NGUITools.SetActive(rootNode, true);
			requestDataFlag = false;
		}
		else
		{
			if (rootNode.activeInHierarchy)
			{
				NGUITools.SetActive(rootNode, false);
			}
			
			// While the button is hidden, server data is requested only once; the flag resets when
			// the button shows again.
			if (!requestDataFlag)
			{
				IapRebatePayload.Instance.RequestServerData();
				requestDataFlag = true;
			}
		}

		if (IapRebatePayload.Instance.CanCollectTotalCount > 0)
		{
			NGUITools.SetActive(tipInfoNode, true);
			tipInfoCount.text = IapRebatePayload.Instance.CanCollectTotalCount.ToString();
		}
		else
		{
			NGUITools.SetActive(tipInfoNode,false);
			tipInfoCount.text = string.Empty;
		}
		
		timeText.text = Utils.FormatTime(IapRebatePayload.Instance.EndTime - NetServerTime.inst.ServerTimestamp,true,false,true);
	}
	
    public void OnIapRebateBtnPressed()
	{
		IapRebatePayload.Instance.RequestServerData(delegate(bool ret, object data) {
			if(ret)
			{
				UI.UIManager.inst.OpenPopup("IAP/LimitedTimeRebatePopup");
			}
		});
		
        OperationTrace.TraceClick(ClickArea.IapRebate);
    }
}
