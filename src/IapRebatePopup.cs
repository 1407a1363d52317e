/*
 * Popup showing the rebate event's title, description, recharge progress, countdown and reward
 * items, all read from IapRebatePayload. OnShow prepares the item pool, subscribes to the
 * one-second tick and the payload's change event, updates the countdown at once, and builds the
 * rest. OnHide unsubscribes and returns the items to the pool. UpdateUI clears and rebuilds
 * everything, and it runs again whenever the payload reports new data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class IapRebatePopup : Popup
{
	public UILabel panelTitle;
	public UILabel iapRebateDesc;
	public UILabel timeTip;
	public UILabel timeDur;
	public UILabel buttonTip;
	public UILabel progressDetail;
	public UIProgressBar progressBar;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;
		
	private Dictionary<int, IapRebateRewardItemRenderer> itemDict = new Dictionary<int, IapRebateRewardItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();
	
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		itemPool.Initialize(itemPrefab, itemRoot);
		AddEventHandler();
		OnSecondEventHandler(0);
		UpdateUI();
	}
	
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		RemoveEventHandler();
		ClearData();
	}
	
	/// <summary>
	/// IapRebateHUD and IapRebatePayload open and look up this popup by this same string.
	/// </summary>
	public override string Type
	{
		get
		{
			return "IAP/LimitedTimeRebatePopup";
		}
	}
	
	public void OnRechargeBtnPressed()
	{
		OperationTrace.TraceClickGetMoreButton(this.name);
		Utils.ShowIAPStore();
		UIManager.inst.ClosePopup(this.ID);
	}
	
    public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(this.ID);
	}
	
    private void ClearData()
	{
		// Each item is deactivated before it goes back to the pool, and then the pool's own
		// contents are cleared too.
		foreach(KeyValuePair<int, IapRebateRewardItemRenderer> itr in itemDict)
		{
			GameObject obj = itr.Value.gameObject;
			obj.SetActive(false);
			itemPool.Release(obj);
		}
		
		itemDict.Clear();
		itemPool.Clear();
	}
	
	private void Reposition()
	{
		table.repositionNow = true;
		table.Reposition();
		
		scrollView.ResetPosition();
		// Turning the scroll view's object off and on makes Unity run its OnDisable and OnEnable
		// again after the table has been laid out.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}
	
	private IapRebateRewardItemRenderer CreateItemRenderer(IapRebateRewards.RewardItemInfo rewardItemInfo)
	{
		GameObject rewardItemRenderer = itemPool.AddChild(table.gameObject);
		rewardItemRenderer.SetActive(true);
		IapRebateRewardItemRenderer tempRenderer = rewardItemRenderer.GetComponent<IapRebateRewardItemRenderer>();
		tempRenderer.SetData(rewardItemInfo);
		
		return tempRenderer;
	}
	
	private void ShowIapRebateRewardContent()
	{
		IapRebateRewards iapRebateReward = IapRebatePayload.Instance.IapRebateReward;
		
		if(iapRebateReward != null && iapRebateReward.rewardItemInfoList != null)
		{
			for(int i = 0; i < iapRebateReward.rewardItemInfoList.Count; i++)
			{
				IapRebateRewardItemRenderer renderer = CreateItemRenderer(iapRebateReward.rewardItemInfoList[i]);
				// Keys are list indexes, so itemDict must be cleared first, since Dictionary.Add
				// throws on a key that is already present.
				itemDict.Add(i, renderer);
			}	
		}
		
		Reposition();
	}
	
	private void ShowHintInfo()
	{
		buttonTip.text = Utils.XLAT("id_uppercase_topup");
		// The leading "{0}" and any {0} or {1} in the translated text are filled with empty
		// strings.
		timeTip.text = string.Format("{0}" + Utils.XLAT("event_finishes_num"), string.Empty, string.Empty);
		
		panelTitle.text = I2.Loc.ScriptLocalization.Get(IapRebatePayload.Instance.Title, true);
		iapRebateDesc.text = I2.Loc.ScriptLocalization.Get(IapRebatePayload.Instance.Description, true);
	}
	
	private void ShowProgressSlider()
	{
		IapRebateRewards iapRebateReward = IapRebatePayload.Instance.IapRebateReward;
		
		if(iapRebateReward != null )
		{
			progressDetail.text = string.Format("{0}/{1}", IapRebatePayload.Instance.RechargedAmount, iapRebateReward.TargetRechargeAmount);
			
			// For example, 300 recharged toward a target of 1200 shows "300/1200" and sets the bar
			// to 0.25. A target of 0 or -1 fills the bar.
			if(iapRebateReward.TargetRechargeAmount > 0)
			{
				progressBar.value = ((float)IapRebatePayload.Instance.RechargedAmount / iapRebateReward.TargetRechargeAmount);
			}
			else
			{
				progressBar.value = 1.0f;
			}
		}
	}
	
	private void OnSecondEventHandler(int time)
	{
		long remainTime = IapRebatePayload.Instance.EndTime - NetServerTime.inst.ServerTimestamp;
		string timeStr = Utils.FormatTime(remainTime,true,false,true);
		timeDur.text = timeStr;
		
		// Zero or negative time left closes the popup, and this includes the endTime of 0 that
		// Decode sets once the target is met or data is missing.
		if(remainTime <= 0L)
		{
			UIManager.inst.ClosePopup(this.ID);
		}
	}
	
	private void UpdateUI()
	{
		ClearData();
		ShowHintInfo();
		ShowProgressSlider();
		ShowIapRebateRewardContent();
	}
	
	private void OnIapRebateDataChanged()
	{
		UpdateUI();
	}
	
	private void AddEventHandler()
	{
		Oscillator.Instance.secondEvent += OnSecondEventHandler;
		
		IapRebatePayload.Instance.OnIapRebateDataChanged -= OnIapRebateDataChanged;
		IapRebatePayload.Instance.OnIapRebateDataChanged += OnIapRebateDataChanged;
	}
	
	private void RemoveEventHandler()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondEventHandler;
		}
		
		IapRebatePayload.Instance.OnIapRebateDataChanged -= OnIapRebateDataChanged;
	}
}
