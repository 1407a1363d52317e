/*
 * Holds the client-side state of a recharge rebate event: its end time, the amount recharged, the
 * target, the localized title and description, and the reward items. Initialize requests the data
 * and subscribes to the "open_payment_return" push. Each reply is parsed by Decode, which
 * overwrites the singleton state that the HUD and popup read. While the rebate popup is open, a
 * push also raises OnIapRebateDataChanged after the new data arrives.
 */
using System;
using System.Collections;
using UnityEngine;
using DB;
using UI;

public class IapRebatePayload
{
	private int startTime = 0;
	private long endTime = 0;
	private long rechargedAmount = 0;
	
	private string title;
	private string description;
	
	private IapRebateRewards iapRebateReward = new IapRebateRewards();
	public IapRebateRewards IapRebateReward { get { return iapRebateReward; } }

	/** This Event will occur when after the Bonus List has been pushed. */
	public event Action OnIapRebateDataChanged;
	
	private static IapRebatePayload instance;
	public static IapRebatePayload Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new IapRebatePayload();
			}
			return instance;
		}
	}
	
	public int StartTime { get { return startTime;} }
	public long EndTime { get { return endTime; } }
	public long RechargedAmount { get { return rechargedAmount; } }
	
	public string Title { get { return title; } set { title = value; } }
	public string Description { get { return description; } set { description = value; } }

	/// <summary>
	/// The window is half-open, with the start included and the end excluded. An endTime of 0,
	/// which Decode sets on missing data or a reached target, makes this false for any non-negative
	/// timestamp.
	/// </summary>
	public bool CanShowIapRebateHUD
	{
		get
		{
			//Check if Activity is Exist
			return NetServerTime.inst.ServerTimestamp >= startTime && NetServerTime.inst.ServerTimestamp < endTime;
		}
	}
	
	public string CurrentLanguage
	{
		get
		{
			return QuadaNo.Localization.Instance.CurrentLanguage;
		}
	}
	
	/// <summary>
	/// Returns 1 when a target exists and has been met, otherwise 0. For example, target 500 with
	/// 600 recharged gives 1, while target -1 gives 0 whatever was recharged.
	/// </summary>
	public int CanCollectTotalCount
	{
		get
		{
			if ( iapRebateReward != null && 
			    iapRebateReward.TargetRechargeAmount != -1L && 
			    rechargedAmount >= iapRebateReward.TargetRechargeAmount)
			{
				return 1;
			}
			
			return 0;
		}
	}
	
	public void Decode(Hashtable data)
	{
		// Missing data or a missing target_gold ends the event by zeroing endTime, and all other
		// state is kept.
		if ( data == null || (data != null && data["target_gold"] == null) )
		{
			endTime = 0L;
			return;
		}

		Hashtable titleObject = new Hashtable();
		Hashtable descriptionObject = new Hashtable();
		ArrayList rewardArray = new ArrayList();
		
		long rechargedAmountTarget = 0L;
		
		if (iapRebateReward == null)
		{
			iapRebateReward = new IapRebateRewards();
		}
		
		DatabaseTools.CheckAndParseOrgData(data["title"], out titleObject);
		DatabaseTools.CheckAndParseOrgData(data["content"], out descriptionObject);
		DatabaseTools.CheckAndParseOrgData(data["reward"], out rewardArray);

		DatabaseTools.UpdateData(data, "target_gold", ref rechargedAmountTarget);
		DatabaseTools.UpdateData(data, "current_gold", ref rechargedAmount);
		DatabaseTools.UpdateData(data, "end_time", ref endTime);

		//1.Update title
		if (titleObject != null)
		{
			// The title falls back from the current language to English, then to empty. A null
			// titleObject leaves the previous title unchanged.
			if (titleObject.ContainsKey(CurrentLanguage))
			{
				DatabaseTools.UpdateData(titleObject, CurrentLanguage, ref title );
			}
			else if (titleObject.ContainsKey("en"))
			{
				DatabaseTools.UpdateData(titleObject, "en", ref title );
			}
			else
			{
				title = string.Empty;
			}
        }

		//2.Update description
		if (descriptionObject != null)
		{
			if (descriptionObject.ContainsKey(CurrentLanguage))
			{
                DatabaseTools.UpdateData(descriptionObject, CurrentLanguage, ref description );
			}
			else if(descriptionObject.ContainsKey("en"))
			{
				DatabaseTools.UpdateData(descriptionObject, "en", ref description );
			}
			else
			{
				description = string.Empty;
			}
		}

		//3.Update rewards and the end time
		
        iapRebateReward.TargetRechargeAmount = rechargedAmountTarget;

		if (rewardArray != null)
		{
			iapRebateReward.rewardItemInfoList.Clear();
			for (int j=0 ; j < rewardArray.Count ; ++j)
			{
				long itemInternalId = 0L;
				long amount = 0L;
				DatabaseTools.UpdateData(rewardArray[j] as Hashtable, "id", ref itemInternalId);
				DatabaseTools.UpdateData(rewardArray[j] as Hashtable, "amount", ref amount);
				
				IapRebateRewards.RewardItemInfo rewardItemInfo = new IapRebateRewards.RewardItemInfo();
				rewardItemInfo.rewardItemId = itemInternalId;
                rewardItemInfo.rewardItemCount = amount;
				
				iapRebateReward.rewardItemInfoList.Add(rewardItemInfo);
			}
		}

		// If recharged amount reach the target, the EndTime must to be set to 0
		if(rechargedAmount >= iapRebateReward.TargetRechargeAmount)
		{
			// For example, target 500 with 500 recharged zeroes endTime, which hides the HUD and
			// closes an open rebate popup on its next second tick.
			endTime = 0;
		}
	}
	
    public void Initialize()
	{
		RequestServerData();
		// Initialize and Dispose must be paired, because only Dispose removes the push handler.
		MessageHub.inst.GetPortByAction("open_payment_return").AddEvent(OnPushIapRebateSuccess);
	}
	
	public void Dispose()
	{
		MessageHub.inst.GetPortByAction("open_payment_return").RemoveEvent(OnPushIapRebateSuccess);
	}
	
	private void OnPushIapRebateSuccess(object result)
	{
		// The refresh uses a callback so that the change event fires only after Decode has run on
		// a successful reply.
		if (UIManager.inst.IsPopupExist("IAP/LimitedTimeRebatePopup"))
		{
			RequestServerData(delegate(bool ret, object data) {
				if (ret && OnIapRebateDataChanged != null)
				{
					OnIapRebateDataChanged();
				}
			});
			
			return;
		}
		
		RequestServerData();
	}
	
	/**
	 * While first request Data from Sever, we don't care the result
	 */
	public void RequestServerData(Action<bool , object> callback = null)
	{
        // Both branches send the same action with no payload and decode only on success. A
        // callback selects SendRequest and receives (ret, data) even on failure; with no callback,
        // SendLoader is used.
        if (callback != null)
        {
			MessageHub.inst.GetPortByAction("player:paymentPackage").SendRequest(null, delegate (bool ret, object data)
			{
				if (ret)
				{
					Decode(data as Hashtable);
				}

	            if (callback != null)
	            {
	                callback(ret, data);
	            }
			});
		}
		else
			MessageHub.inst.GetPortByAction("player:paymentPackage").SendLoader(null, delegate (bool ret, object data)
			{
				if (ret)
				{
					Decode(data as Hashtable);
				}
			});
    }	
}
