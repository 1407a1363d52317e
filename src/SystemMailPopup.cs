/*
 * Shows a system mail's body together with its resource, item and gold rewards, plus one button
 * that claims the attachment. When the mail carries a link, the button first opens the link.
 * OnShow takes the SystemMessage from the parameter, UpdateUI rebuilds the reward renders and
 * message, and a timer refreshes the button and expiry text each second. A successful claim sets
 * the status to 2, rebuilds the UI and plays the collection animation from the attachment's items
 * and the message's resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UI;
public class SystemMailPopup : BaseReportPopup
{
	protected	SystemMessage	systemMessage;

	public	UITable				rewardsTable;
	public	UITable				rewardsContentTable;
	public	UITable				contentTable;
	public	UITable				messageTable;
	public	UILabel				receiveTimeLabel;
	public	GameObject			rewardRender;
	public	UIButton			receiveBtn;
	public	UIButton			contactBtn;
	public	UILabel				messageLabel;
	public	UILabel				btnLabel;
	private List<RewardRender>	rewardsrenders = new List<RewardRender>();

	/// <summary>
	/// Without a link, the button claims while time remains. With a link, it opens the link until
	/// linkClicked is 1, and after that a tick rebinds it to claim with the receive label. Only the
	/// branch without a link blanks the text above 5184000 seconds.
	/// </summary>
	public	virtual	void	UpdateReceiveTime()
	{
		if(string.IsNullOrEmpty(systemMessage.link))
		{
			if(systemMessage.attachment_status == 2)
			{
				receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");
				receiveBtn.isEnabled = false;
				CancelInvoke();
			}
			else
			{
				if(systemMessage.AttachmentExpirationLeftTime > 0)
				{
					receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);
					receiveBtn.isEnabled = true;
					receiveBtn.onClick.Clear();
					receiveBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));

					if(systemMessage.AttachmentExpirationLeftTime > 5184000)
					{
						receiveTimeLabel.text = " ";
					}
				}
				else
				{
					receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
					receiveBtn.isEnabled = false;
					CancelInvoke();
				}
			}
		}
		else
		{
			if(systemMessage.attachment_status == 2)
			{
				receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");
				receiveBtn.isEnabled = false;
				CancelInvoke();
			}
			else 
			{	
				if(systemMessage.AttachmentExpirationLeftTime > 0)
				{
					receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);	
					if(systemMessage.linkClicked == 1)
					{
						receiveBtn.onClick.Clear();
						receiveBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));
						btnLabel.text = Utils.XLAT("mail_notice_uppercase_receive_button");
						receiveBtn.isEnabled = true;
					}
					else
					{
						receiveBtn.onClick.Clear();
						receiveBtn.onClick.Add(new EventDelegate(HandleLinkBtnClick));
						btnLabel.text = Utils.XLAT("mail_access_link_button");
						receiveBtn.isEnabled = true;
					}
				}
				else
				{
					receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
					receiveBtn.isEnabled = false;
					CancelInvoke();
				}
			}
		}
	}
	
	/// <summary>
	/// Disables the button and sets linkClicked. While time remains, the next timer tick enables it
	/// again, now bound to HandleReceiveBtnClick.
	/// </summary>
	void HandleLinkBtnClick()
	{
		if(!string.IsNullOrEmpty(systemMessage.link))
		{
			Application.OpenURL(systemMessage.link);
		}
		receiveBtn.isEnabled = false;
		systemMessage.linkClicked = 1;
	}
	
	void	UpdateUI()
	{ 
		UpdateReward();
		UpdateMessage();

		// After a successful claim, UpdateReward's UpdateReceiveTime sees status 2 and calls
		// CancelInvoke before this line restarts the timer. The first tick 2 seconds later sees
		// status 2 again and cancels it.
		InvokeRepeating("UpdateReceiveTime", 2f, 1f);
	}

	void	UpdateMessage()
	{
		messageLabel.text = systemMessage.GetBodyString();
		
		EmojiManager.Instance.ProcessEmojiLabel(messageLabel);
	}

	void	UpdateReward()
	{
		// Clean runs first, so calling UpdateUI again after a claim does not add a second set of
		// renders.
		Clean();

		if(systemMessage.reward == null)
		{
			rewardsContentTable.gameObject.SetActive(false);
		}
		else
		{
			rewardsContentTable.gameObject.SetActive(true);

			// This call order sets the slot order: resources, then items, then gold.
			UpdateResources();
			UpdateItems();
			UpdateGold();
		}

		UpdateReceiveTime();

		rewardsTable.repositionNow = true;
		contentTable.repositionNow = true;
	}
	
	void	UpdateResources()
	{
		if(systemMessage.reward != null)
		{
			List<SystemMessage.ResourceReward> resources = systemMessage.reward.resources;
			if(resources != null)
			{
				for(int i = 0; i < resources.Count; i++)
				{
					// NGUITools.AddChild instantiates the prefab under the table with a reset
					// local transform.
					GameObject go = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
					go.SetActive(true);
					var render = go.GetComponent<RewardRender>();
					render.Feed(resources[i]);
					rewardsrenders.Add(render);
				}
			}
		}
	}
	
	void	UpdateItems()
	{
		if(systemMessage.reward != null)
		{
			List<SystemMessage.ItemReward> itemRewards = systemMessage.reward.items;
			if(itemRewards != null)
			{
				for(int i = 0; i < itemRewards.Count; i++)
				{
					GameObject go = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
					go.SetActive(true);
					var render = go.GetComponent<RewardRender>();
					render.Feed(itemRewards[i]);
					rewardsrenders.Add(render);
				}
			}
		}
	}
	
	void	UpdateGold()
	{
		if(systemMessage.reward != null)
		{
			SystemMessage.GoldReward goldReward = systemMessage.reward.goldReward;
			if(goldReward != null)
			{
				GameObject go = NGUITools.AddChild(rewardsTable.gameObject, rewardRender);
				go.SetActive(true);
				var render = go.GetComponent<RewardRender>();
				render.Feed(goldReward);
				rewardsrenders.Add(render);
			}
		}
	}

	void	Clean()
	{
		foreach (var render in rewardsrenders)
		{
			// Destroy is deferred to the end of the frame.
			Destroy(render.gameObject);
		}

		rewardsrenders.Clear();
	}

	protected	virtual	void	AddEventHandlers()
	{
		// A listener is added on every show; RemoveEventHandlers clears them on hide so they do
		// not stack.
		contactBtn.onClick.Add(new EventDelegate(HandleContactBtnClick));
		rewardsTable.onReposition += HandleRewardsTableReposition;
		rewardsContentTable.onReposition += HandleRewardsContentTableReposition;
	}

	void	RemoveEventHandlers()
	{
		// Also removes the claim or link handler that UpdateReceiveTime bound.
		receiveBtn.onClick.Clear();
		contactBtn.onClick.Clear();
		rewardsTable.onReposition = null;
	}

	protected void	HandleBackBtnClick()
	{
		UIManager.inst.BackToPreDlg();
	}

	protected void	HandleCloseBtnClick()
	{
		UIManager.inst.CloseDlg();
	}

	/// <summary>
	/// One-shot: it removes itself, then cascades the layout to the content and message tables.
	/// </summary>
	protected void HandleRewardsTableReposition()
	{
		rewardsTable.onReposition -= HandleRewardsTableReposition;
		
		rewardsContentTable.repositionNow = true;
		messageTable.repositionNow = true;
	}

	protected void HandleRewardsContentTableReposition()
	{
		rewardsContentTable.onReposition -= HandleRewardsContentTableReposition;

		Utils.ExecuteAtTheEndOfFrame(RepositionContentTable);
	}

	void	RepositionContentTable()
	{
		contentTable.repositionNow = true;
	}

	protected	void	HandleReceiveBtnClick()
	{
		// Disabled before the request so a timer tick cannot re-enable it while the request is
		// pending.
		receiveBtn.isEnabled = false;
		CancelInvoke();

		PlayerData.inst.mail.API.GainAttachment((int)systemMessage.category, systemMessage.mailID, GainAttachmentCallBack);
	}

	protected	void	GainAttachmentCallBack(bool ok, object obj)
	{
		if (ok)
		{
			systemMessage.attachment_status = 2;
			UpdateUI();
			CollectRewards();
		}
	}

	void CollectRewards()
	{
		var v = param.mail.data["attachment"] as Hashtable;
		if (v == null)
		{
			return;
		}
		string jsonRewards = Utils.Object2Json(v);
		var rewards = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<RewardData>(jsonRewards);

		#region add item
		if (rewards.item != null)
		{
			// The animator is cleared only when the attachment has items; resource entries below
			// are appended either way.
			RewardsCollectionAnimator.Instance.Clear();
			foreach (var pair in rewards.item)
			{
				long internalId = 0L;
				DB.DatabaseTools.UpdateData(pair.Key, ref internalId);

				int count = pair.Value;

				var item = ConfigManager.inst.DB_Items.GetItem(internalId);

				ItemRewardInfo.Data itemRewardData = new ItemRewardInfo.Data();
				itemRewardData.icon = item.ImagePath;
				itemRewardData.count = count;

				// Unlike the personal mail popup, this adds items even when their count is zero.
				RewardsCollectionAnimator.Instance.items.Add(itemRewardData);
			}
		}

		#endregion

		#region add resource

		var resourcesReward = systemMessage.reward.resources;
        if (resourcesReward != null)
        {
            for (int i = 0; i < resourcesReward.Count; i++)
            {
                ResRewardsInfo.Data resData = new ResRewardsInfo.Data();
                resData.count = resourcesReward[i].amount;
                // Maps the resource name to an animation type; any other name leaves rt at its
                // default.
                switch (resourcesReward[i].resourceName)
                {
                    case "food":
                        resData.rt = ResRewardsInfo.ResType.Food;
                        break;
                    case "wood":
                        resData.rt = ResRewardsInfo.ResType.Wood;
                        break;
                    case "ore":
                        resData.rt = ResRewardsInfo.ResType.Ore;
                        break;
                    case "silver":
                        resData.rt = ResRewardsInfo.ResType.Silver;
                        break;
                }
                RewardsCollectionAnimator.Instance.Ress.Add(resData);
            }
        }
        #endregion
		RewardsCollectionAnimator.Instance.CollectItems(false);
		RewardsCollectionAnimator.Instance.CollectResource(false);
	}

	protected	void	HandleContactBtnClick()
	{ 
		Utils.PopUpCommingSoon();
	}

	public	override	void	OnCreate (UIControler.UIParameter	orgParam)
	{
		base.OnCreate( orgParam );
	}

	public	override	void	OnShow (UIControler.UIParameter	orgParam)
	{ 
		base.OnShow(orgParam);

		// The parameter is cast to this file's Parameter type and its mail to SystemMessage before
		// any UI update reads systemMessage.
		systemMessage = (orgParam as Parameter).mail as SystemMessage;

		UpdateUI();
		AddEventHandlers();
	}

	public	override	void	OnHide (UIControler.UIParameter	orgParam)
	{
		base.OnHide(orgParam);

		// Clears the button listeners and the rewards table's callbacks; CancelInvoke then stops
		// the timer.
		RemoveEventHandlers();
		CancelInvoke();
	}
}
