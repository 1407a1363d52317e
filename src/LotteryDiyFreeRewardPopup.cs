/*
 * Shows the two free draw sources, gold top-up steps and the daily activity score, and lets the
 * player claim either one. A claim posts the source type to the server, merges the response into
 * the shared event data, redraws the labels and buttons, plays a collect animation and notifies
 * the caller. Where no draw can be claimed, the buttons send the player to the store or to the
 * daily activities popup instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class LotteryDiyFreeRewardPopup : Popup
{
	public UILabel freeRewardHint;
	public UILabel totalTopupGoldAmount;
	public UILabel collectedItemCount;
	public UILabel remainedItemCount;
	public UILabel dailyRequiredHint;
	public UILabel dailyRewardItemCount;
	public UIButton topupButton;
	public UIButton topupClaimButton;
	public UIButton dailyRewardClaimButton;
	public UIButton dailyRewardGotoButton;
	public UITexture topupRewardItemTexture;
	public UITexture dailyRewardItemTexture;

	/// <summary>
	/// Gold draws still claimable; UpdateUI recomputes it, and the top-up claim animation uses it
	/// as the count shown.
	/// </summary>
	private long _remainedClaim;

	/// <summary>
	/// Called after each successful claim so the opener can refresh its own view.
	/// </summary>
	private Action _freeClaimedHandler;

	public class Parameter : PopupParameter
	{
		public Action freeClaimedHandler;
	}

	public override void OnShow(UIControler.UIParameter orgParam) {
		base.OnShow (orgParam);

		Parameter param = orgParam as Parameter;
		if (param != null) {
			_freeClaimedHandler = param.freeClaimedHandler;
		}

		UpdateUI ();
	}

	#region UI_RELATIVE

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup (ID);
	}

	public void OnTopupBtnPressed()
	{
		OperationTrace.TraceClickGetMoreButton(name);

		OnCloseBtnPressed ();
		Utils.ShowIAPStore ();
	}

	public void OnTopupClaimBtnPressed()
	{
		CollectReward (0);
	}

	/// <summary>
	/// Daily quests are refreshed on the server first; the activities popup opens only if that
	/// request succeeds.
	/// </summary>
	public void OnDailyGotoBtnPressed()
	{
		RequestManager.inst.SendRequest ("Quest:refreshDailyQuest", null, delegate(bool ret, object data) {
			if (ret) {
				OnCloseBtnPressed ();
				UIManager.inst.OpenPopup("DailyActivy/DailyActiviesPopup");
			}
		}, true);
	}

	public void OnDailyClaimBtnPressed()
	{
		CollectReward (1);
	}

	/// <summary>
	/// Type 0 claims the gold top-up draws and type 1 the daily reward. On failure nothing is
	/// decoded or redrawn.
	/// </summary>
	private void CollectReward(int type) {
		System.Collections.Hashtable postData = new System.Collections.Hashtable ();
		postData.Add ("uid", PlayerData.inst.uid);
		postData.Add ("type", type);
		RequestManager.inst.SendRequest ("casino:claim", postData, delegate(bool ret, object data) {
			if (ret) {
				LotteryDiyPayload.Instance.LotteryData.Decode(data as Hashtable);
				// The effect shows the draws claimed, which UpdateUI then counts down.
				ShowCollectedEffect(type);
				UpdateUI();
				if (_freeClaimedHandler != null)
					_freeClaimedHandler();
			}
		}, true);
	}

	/// <summary>
	/// The animator is cleared first so earlier queued items are not replayed. The icon is the
	/// spend item's; the count is _remainedClaim for type 0 and the configured daily number for
	/// type 1.
	/// </summary>
	private void ShowCollectedEffect(int type) {
		RewardsCollectionAnimator.Instance.Clear ();
		ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem (LotteryDiyPayload.Instance.LotteryData.SpendItem);
		if (itemInfo != null) {
			ItemRewardInfo.Data info = new ItemRewardInfo.Data ();
			info.icon = itemInfo.ImagePath;
			if (type == 0) {
				info.count = _remainedClaim;
			} else {
				info.count = LotteryDiyPayload.Instance.LotteryData.GetItemDailyNumber;
			}
			RewardsCollectionAnimator.Instance.items.Add (info);
		}
		RewardsCollectionAnimator.Instance.CollectItems (false);
	}

	#endregion

	#region UI_FLOW

	private void UpdateUI() {
		if (LotteryDiyPayload.Instance.LotteryData == null) {
			return;	
		}

		Dictionary<string, string> para = new Dictionary<string, string> ();

		//Update Free Reward Hint Text
		long goldThreshold = LotteryDiyPayload.Instance.LotteryData.GetItemGold;
		long goldNumber = LotteryDiyPayload.Instance.LotteryData.GetItemGoldNumber;
		para.Add("0", goldThreshold.ToString());
		para.Add("1", goldNumber.ToString());
		freeRewardHint.text = ScriptLocalization.GetWithPara("event_lucky_draw_gold_topup_subtitle", para);

		//Update Total Top Up Text
		para.Clear ();
		para.Add ("0", Utils.FormatThousands(LotteryDiyPayload.Instance.LotteryData.CurrentGold.ToString()));
		totalTopupGoldAmount.text = ScriptLocalization.GetWithPara("event_lucky_draw_gold_topup_num", para);

		//Claimed Free Reward
		para.Clear ();
		para.Add ("0", LotteryDiyPayload.Instance.LotteryData.GoldClaimNumber.ToString());
		collectedItemCount.text = ScriptLocalization.GetWithPara ("event_lucky_draw_draws_taken", para);

		//Remained Free Reward
		if (goldThreshold > 0) {
			_remainedClaim = LotteryDiyPayload.Instance.LotteryData.CurrentGold / goldThreshold * goldNumber;
			_remainedClaim -= LotteryDiyPayload.Instance.LotteryData.GoldClaimNumber;
		}
		para.Clear ();
		para.Add ("0", (_remainedClaim > 0) ? _remainedClaim.ToString () : "0");
		remainedItemCount.text = ScriptLocalization.GetWithPara ("event_lucky_draw_draws_remaining", para);

		//Update Daily Required Score
		string dailyScoreString = LotteryDiyPayload.Instance.LotteryData.CurrentDailyScore.ToString () + "/" + LotteryDiyPayload.Instance.LotteryData.GetItemDailyScore.ToString ();
		para.Clear ();
		para.Add ("0", dailyScoreString);
		dailyRequiredHint.text = ScriptLocalization.GetWithPara("event_lucky_draw_daily_reward_tip", para);

		//Update Daily Reward Item Number
		dailyRewardItemCount.text = LotteryDiyPayload.Instance.LotteryData.GetItemDailyNumber.ToString ();

		//Update Daily Reward Button
		if (LotteryDiyPayload.Instance.LotteryData.CurrentDailyScore < LotteryDiyPayload.Instance.LotteryData.GetItemDailyScore) {
			NGUITools.SetActive (dailyRewardClaimButton.gameObject, false);
			NGUITools.SetActive (dailyRewardGotoButton.gameObject, true);
		} else {
			NGUITools.SetActive (dailyRewardClaimButton.gameObject, true);
			NGUITools.SetActive (dailyRewardGotoButton.gameObject, false);
			if (LotteryDiyPayload.Instance.LotteryData.DailyIsClaim) {
				dailyRewardClaimButton.isEnabled = false;
			}
		}

		//Update Top Up Button
		if (_remainedClaim > 0) {
			NGUITools.SetActive (topupButton.gameObject, false);
			NGUITools.SetActive (topupClaimButton.gameObject, true);
		} else {
			NGUITools.SetActive (topupButton.gameObject, true);
			NGUITools.SetActive (topupClaimButton.gameObject, false);
		}

		// Both reward icons show the spend item, since free draws are paid out in that item.
		ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem (LotteryDiyPayload.Instance.LotteryData.SpendItem);
		if (itemInfo != null) {
			BuilderFactory.Instance.HandyBuild(topupRewardItemTexture, itemInfo.ImagePath, null, true, false, string.Empty);
			BuilderFactory.Instance.HandyBuild(dailyRewardItemTexture, itemInfo.ImagePath, null, true, false, string.Empty);
		}
	}
		
	#endregion
}
