/*
 * Dialog for a top-up rebate event: it shows how much the player has topped up, a progress bar
 * with up to five chest nodes covering a window of reward tiers, the full list of reward rows, and
 * a countdown to the event's end. All values come from GloryCallbackActivityPayload's recharge
 * data. OnShow sets up the row pool, subscribes to the per-second tick and the data-changed event,
 * draws the countdown once and builds everything; OnHide unsubscribes and tears rows and chests
 * down. A data change rebuilds the whole screen, while collecting a reward only redraws the bar
 * and chests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CallbackRebateByRechargeDlg : UI.Dialog
{
	/// <summary>
	/// Bar values and node positions are both divided into sixths, one more than this count.
	/// </summary>
	private const int ProgressSliderCount = 5;

	public UIScrollView scrollView;

	public UITable table;

	public GameObject itemPrefab;

	public GameObject itemRoot;

	public UILabel timeDur;

	public UILabel rechargedAmount;

	public UILabel progressStartValue;

	public UILabel callbackLabel;

	public UITexture rebateNpcTexture;

	public GameObject progressSliderContainer;

	public UIProgressBar progressSlider;

	public CallbackRebateChestInfo chestPrefab;

	private List<CallbackRebateChestInfo> chests = new List<CallbackRebateChestInfo>();

	private Dictionary<int, CallbackRebateRewardsSlotItemRenderer> itemDict = new Dictionary<int, CallbackRebateRewardsSlotItemRenderer>();

	private GameObjectPool itemPool = new GameObjectPool();

	private void Start()
	{
		// Any child viewport renders from the UI manager's 2D camera.
		UIViewport viewport = base.GetComponentInChildren<UIViewport>();
		if (null != viewport)
		{
			viewport.sourceCamera = UI.UIManager.inst.ui2DCamera;
		}
	}

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		this.itemPool.Initialize(this.itemPrefab, this.itemRoot);
		this.AddEventHandler();
		this.OnSecondEventHandler(0);
		this.ShowNPC();
		this.UpdateUI();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		this.RemoveEventHandler();
		this.ClearData();
	}

	private void ShowNPC()
	{
		BuilderFactory.Instance.HandyBuild(this.rebateNpcTexture, "Texture/GUI_Textures/npc_auction", null, true, false, string.Empty);
	}

	private void UpdateUI()
	{
		string text = Utils.FormatThousands(GloryCallbackActivityPayload.Instance.RechargeCallbackData.RechargedAmount.ToString());
		// The amount is wrapped in an NGUI color tag so it stands out inside the localized
		// sentence.
		this.rechargedAmount.text = string.Format(Utils.XLAT("event_topup_rewards_already_topup_num"), "[FFD700]" + text + "[-]");
		this.callbackLabel.text = Utils.XLAT("event_prestige_return_title");
		// Rows and chests are torn down first so UpdateUI can run again on every data change.
		this.ClearData();
		this.ShowProgressSlider();
		this.ShowProgressNodeContent();
		this.ShowRebateRewardContent();
	}

	/// <summary>
	/// The bar's start label is the target of the tier just before the window, e.g. a window
	/// starting at index 5 shows tier 4's target; a window at index 0 starts at 0.
	/// </summary>
	private long GetStartRebateTargetAmount()
	{
		List<RebateByRechargeRewards> rebateRewardsList = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList;
		int rebateStartIndex = this.GetRebateStartIndex();
		long result = (rebateStartIndex > 0) ? rebateRewardsList[rebateStartIndex - 1].TargetRechargeAmount : 0L;
		return result;
	}

	/// <summary>
	/// Picks the first of the tiers shown on the bar. With five or fewer tiers it is 0. Otherwise
	/// it uses the block of five holding the first unrebated tier, e.g. 12 tiers with tier 6
	/// unrebated gives 5; if that tier lies in the last block, or all are rebated, it shows the
	/// last five, e.g. 7.
	/// </summary>
	private int GetRebateStartIndex()
	{
		List<RebateByRechargeRewards> rebateRewardsList = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList;
		int progressNodeCount = this.GetProgressNodeCount();
		if (rebateRewardsList.Count <= progressNodeCount)
		{
			return 0;
		}
		for (int i = 0; i < rebateRewardsList.Count; i++)
		{
			if (!rebateRewardsList[i].Rebated)
			{
				int blockIndex = i / progressNodeCount;
				if (blockIndex == 0 || i / ProgressSliderCount < (rebateRewardsList.Count - 1) / ProgressSliderCount)
				{
					return blockIndex * ProgressSliderCount;
				}
				return rebateRewardsList.Count - ProgressSliderCount;
			}
		}
		return rebateRewardsList.Count - ProgressSliderCount;
	}

	private int GetProgressNodeCount()
	{
		// At most five nodes, fewer when there are fewer tiers.
		return Mathf.Min(GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList.Count, ProgressSliderCount);
	}

	private void ShowProgressNodeContent()
	{
		// Existing chests are destroyed before new ones are added.
		this.ClearChestData();
		this.progressStartValue.text = Utils.FormatThousands(this.GetStartRebateTargetAmount().ToString());
		List<RebateByRechargeRewards> rebateRewardsList = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList;
		int width = this.progressSlider.foregroundWidget.width;
		Vector3 localPosition = this.progressSlider.foregroundWidget.transform.localPosition;
		int progressNodeCount = this.GetProgressNodeCount();
		int i = 0;
		int tierIndex = this.GetRebateStartIndex();
		while (i < progressNodeCount)
		{
			GameObject chestObject = NGUITools.AddChild(this.progressSliderContainer, this.chestPrefab.gameObject);
			NGUITools.SetActive(chestObject, true);
			// Node i sits i sixths of the bar's width from the bar's local x, e.g. width 600 puts
			// nodes at offsets 0, 100, 200, 300 and 400.
			float x = localPosition.x + (float)i * width / 6f;
			chestObject.transform.localPosition = new Vector3(x, this.chestPrefab.transform.localPosition.y);
			CallbackRebateChestInfo chest = chestObject.GetComponent<CallbackRebateChestInfo>();
			// Nodes take consecutive tiers starting at the window's first index.
			chest.SetData(rebateRewardsList[tierIndex]);
			this.chests.Add(chest);
			i++;
			tierIndex++;
		}
	}

	/// <summary>
	/// Each reached tier in the window adds one sixth; the first unreached tier adds its share of
	/// the gap since the previous target. E.g. targets 100 and 300 with 200 topped up: tier 0 gives
	/// 1/6, tier 1 has gap 200 and progress 100, so the value is (0.5 + 1) / 6 = 0.25.
	/// </summary>
	private void ShowProgressSlider()
	{
		List<RebateByRechargeRewards> rebateRewardsList = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList;
		float progress = 0f;
		int progressNodeCount = this.GetProgressNodeCount();
		long rechargedAmount = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RechargedAmount;
		int j = this.GetRebateStartIndex();
		int nodeIndex = 0;
		while (nodeIndex < progressNodeCount && j >= 0)
		{
			if (j < rebateRewardsList.Count)
			{
				RebateByRechargeRewards rebateByRechargeRewards = rebateRewardsList[j];
				if (rechargedAmount < rebateByRechargeRewards.TargetRechargeAmount)
				{
					// For tier 0 the gap is its whole target.
					long tierGap = (j <= 0) ? rebateByRechargeRewards.TargetRechargeAmount : (rebateByRechargeRewards.TargetRechargeAmount - rebateRewardsList[j - 1].TargetRechargeAmount);
					long tierProgress = rechargedAmount;
					if (j > 0)
					{
						tierProgress -= rebateRewardsList[j - 1].TargetRechargeAmount;
					}
					// A zero gap stops the loop and leaves the bar at its last set value.
					if (tierGap == 0L)
					{
						break;
					}
					progress = (float)tierProgress / tierGap;
					progress = 0.16666667f * (progress + nodeIndex);
					this.progressSlider.value = progress;
					break;
				}
				else
				{
					progress = (nodeIndex + 1) / 6f;
					this.progressSlider.value = progress;
				}
			}
			nodeIndex++;
			j++;
		}
	}

	private void ShowRebateRewardContent()
	{
		List<RebateByRechargeRewards> rebateRewardsList = GloryCallbackActivityPayload.Instance.RechargeCallbackData.RebateRewardsList;
		// Every tier gets a row, not only the ones in the bar's window.
		for (int i = 0; i < rebateRewardsList.Count; i++)
		{
			CallbackRebateRewardsSlotItemRenderer itemRenderer = this.CreateItemRenderer(rebateRewardsList[i]);
			this.itemDict.Add(i, itemRenderer);
		}
		this.Reposition();
	}

	private void OnRebateRewardsDataChanged()
	{
		this.UpdateUI();
	}

	private CallbackRebateRewardsSlotItemRenderer CreateItemRenderer(RebateByRechargeRewards rebateRewards)
	{
		GameObject itemObject = this.itemPool.AddChild(this.table.gameObject);
		itemObject.SetActive(true);
		CallbackRebateRewardsSlotItemRenderer itemRenderer = itemObject.GetComponent<CallbackRebateRewardsSlotItemRenderer>();
		itemRenderer.SetData(rebateRewards);
		// Removing before adding keeps a single subscription even when a pooled renderer was wired
		// before.
		itemRenderer.OnCollectHandler -= new Action(this.OnCollectHandler);
		itemRenderer.OnCollectHandler += new Action(this.OnCollectHandler);
		itemRenderer.OnItemClickHandler -= new Action(this.OnRewardItemClickHandler);
		itemRenderer.OnItemClickHandler += new Action(this.OnRewardItemClickHandler);
		return itemRenderer;
	}

	/// <summary>
	/// Collecting redraws only the bar and chests; the row list stays as it is.
	/// </summary>
	private void OnCollectHandler()
	{
		this.ShowProgressSlider();
		this.ShowProgressNodeContent();
	}

	private void OnRewardItemClickHandler()
	{
		using (Dictionary<int, CallbackRebateRewardsSlotItemRenderer>.Enumerator rowEnumerator = this.itemDict.GetEnumerator())
		{
			while (rowEnumerator.MoveNext())
			{
				KeyValuePair<int, CallbackRebateRewardsSlotItemRenderer> row = rowEnumerator.Current;
				// Hides the parent of every row's tip label.
				NGUITools.SetActive(row.Value.tipName.transform.parent.gameObject, false);
			}
		}
	}

	private void ClearData()
	{
		using (Dictionary<int, CallbackRebateRewardsSlotItemRenderer>.Enumerator rowEnumerator = this.itemDict.GetEnumerator())
		{
			while (rowEnumerator.MoveNext())
			{
				KeyValuePair<int, CallbackRebateRewardsSlotItemRenderer> row = rowEnumerator.Current;
				GameObject rowObject = row.Value.gameObject;
				rowObject.SetActive(false);
				this.itemPool.Release(rowObject);
			}
		}
		this.itemDict.Clear();
		this.itemPool.Clear();
		this.ClearChestData();
	}

	private void ClearChestData()
	{
		for (int i = 0; i < this.chests.Count; i++)
		{
			this.chests[i].gameObject.SetActive(false);
			// Detached before Destroy, which completes only at the end of the frame, so the
			// container stops holding it at once.
			this.chests[i].transform.parent = null;
			UnityEngine.Object.Destroy(this.chests[i].gameObject);
		}
		this.chests.Clear();
	}

	private void Reposition()
	{
		this.table.repositionNow = true;
		this.table.Reposition();
		this.scrollView.ResetPosition();
		this.scrollView.gameObject.SetActive(false);
		this.scrollView.gameObject.SetActive(true);
	}

	private void AddEventHandler()
	{
		Oscillator.Instance.secondEvent += new Action<int>(this.OnSecondEventHandler);
		GloryCallbackActivityPayload.Instance.OnRebateRechargeDataChanged += new Action(this.OnRebateRewardsDataChanged);
	}

	private void RemoveEventHandler()
	{
		// The tick source is checked first because it may be unavailable at hide time.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= new Action<int>(this.OnSecondEventHandler);
		}
		GloryCallbackActivityPayload.Instance.OnRebateRechargeDataChanged -= new Action(this.OnRebateRewardsDataChanged);
	}

	private void OnSecondEventHandler(int time)
	{
		// Remaining time is the event's close time minus server time; at zero or below the dialog
		// closes.
		long remainingSeconds = GloryCallbackActivityPayload.Instance.RechargeCallbackData.CloseTime - NetServerTime.inst.ServerTimestamp;
		// The localized text serves as the format; argument 0 is empty and argument 1 is the
		// formatted remainder.
		string text = string.Format("{0}" + Utils.XLAT("event_finishes_num"), string.Empty, Utils.FormatTime(remainingSeconds, true, false, true));
		this.timeDur.text = text;
		if (remainingSeconds <= 0L)
		{
			UI.UIManager.inst.CloseDlg(null);
		}
	}
}
