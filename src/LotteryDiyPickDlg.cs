/*
 * The custom lottery's picking screen, opened by LotteryDiyPayload.ShowFirstLotteryScene when no
 * draw round runs. Each rank's pool (LotteryDiyItemRenderer rows, LEFT) lists its candidates with
 * how many the rank lets the player take; tapping a candidate moves it to the picked list (RIGHT),
 * tapping a picked one puts it back. When every rank has its count, confirming (through
 * LotteryDiyConfirmPopup) sends the picked ids and the draw screen opens with the new board.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class LotteryDiyPickDlg : LotteryDiyDlg
{
	public UISprite themeSprite;
	public UILabel[] rankLimitTexts;
	public UIGrid[] rankGrids;
	public UIGrid pickedGrid;
	public UIButton confirmButton;

	private Dictionary<int, List<long>> _picked = new Dictionary<int, List<long>>();

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		_picked.Clear();
		base.OnOpen(orgParam);
	}

	public void OnConfirmButtonClicked()
	{
		if (!IsPickFinished())
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_event_lucky_draw_pick_more"), null, 3f);
			return;
		}
		LotteryDiyConfirmPopup.Parameter param = new LotteryDiyConfirmPopup.Parameter();
		param.title = Utils.XLAT(LotteryDiyPayload.Instance.LotteryData.Title);
		param.content = Utils.XLAT("event_lucky_draw_pick_confirm");
		param.buttonText = Utils.XLAT("id_uppercase_confirm");
		param.onOkayButtonPressed = SendPicked;
		UIManager.inst.OpenPopup("LotteryDiy/LotteryDiyConfirmPopup", param);
	}

	private void SendPicked()
	{
		List<long> ids = new List<long>();
		foreach (List<long> rankIds in _picked.Values)
		{
			ids.AddRange(rankIds);
		}
		LotteryDiyPayload.Instance.PickRewards(ids, (bool ret, object data) =>
		{
			if (ret)
			{
				UIManager.inst.CloseDlg();
				UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPlayDlg", null, true);
			}
		});
	}

	private bool IsPickFinished()
	{
		LotteryDiyBaseData lotteryData = LotteryDiyPayload.Instance.LotteryData;
		for (int rank = 1; rank <= LotteryDiyBaseData.LOTTERY_RANK_COUNT; rank++)
		{
			if (PickedCount(rank) < lotteryData.GetSelectableNumByRank(rank))
				return false;
		}
		return true;
	}

	private int PickedCount(int rank)
	{
		return _picked.ContainsKey(rank) ? _picked[rank].Count : 0;
	}

	/// <summary>
	/// A pool row is taken while its rank has room; a picked row goes back to its pool.
	/// </summary>
	protected override void OnItemTapped(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea, Vector3 itemPosition)
	{
		int rank = RankOf(rewardData.id);
		if (lotteryArea == LotteryDiyPayload.LotteryArea.RIGHT)
		{
			_picked[rank].Remove(rewardData.id);
		}
		else if (PickedCount(rank) < LotteryDiyPayload.Instance.LotteryData.GetSelectableNumByRank(rank))
		{
			if (!_picked.ContainsKey(rank))
				_picked.Add(rank, new List<long>());
			if (!_picked[rank].Contains(rewardData.id))
				_picked[rank].Add(rewardData.id);
		}
		UpdateUI();
	}

	private int RankOf(long rewardId)
	{
		foreach (KeyValuePair<int, LotteryDiyBaseData.LotteryDiyReward> pair in LotteryDiyPayload.Instance.LotteryData.LotteryRewards)
		{
			if (pair.Value.RewardData.Exists(x => x.id == rewardId))
				return pair.Key;
		}
		return 0;
	}

	protected override void UpdateUI()
	{
		base.UpdateUI();
		LotteryDiyBaseData lotteryData = LotteryDiyPayload.Instance.LotteryData;
		themeSprite.spriteName = lotteryData.ThemeSprite;
		for (int rank = 1; rank <= LotteryDiyBaseData.LOTTERY_RANK_COUNT && rank <= rankGrids.Length; rank++)
		{
			if (!lotteryData.LotteryRewards.ContainsKey(rank))
				continue;
			foreach (LotteryDiyBaseData.RewardData reward in lotteryData.LotteryRewards[rank].RewardData)
			{
				CreateItemRenderer(reward, LotteryDiyPayload.LotteryArea.LEFT, rankGrids[rank - 1].gameObject);
				if (_picked.ContainsKey(rank) && _picked[rank].Contains(reward.id))
				{
					CreateItemRenderer(reward, LotteryDiyPayload.LotteryArea.RIGHT, pickedGrid.gameObject);
				}
			}
			rankLimitTexts[rank - 1].text = PickedCount(rank) + "/" + lotteryData.GetSelectableNumByRank(rank);
			rankGrids[rank - 1].Reposition();
		}
		pickedGrid.Reposition();
		confirmButton.isEnabled = IsPickFinished();
	}
}
