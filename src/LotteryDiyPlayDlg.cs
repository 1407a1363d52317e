/*
 * The custom lottery's draw screen, opened while a round runs. The board holds the picked rewards
 * face down in slots (LotteryDiyItemRenderer rows; an opened slot shows its reward). Tapping a
 * closed slot draws it, spending the next step's count of the spend item; with too few, the free
 * draws popup opens instead. The drawn reward flies to the bag, and when the board is all open the
 * screen goes back to picking.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class LotteryDiyPlayDlg : LotteryDiyDlg
{
	public UITexture spendItemTexture;
	public UILabel spendItemText;
	public UILabel drawCostText;
	public UIGrid grid;

	public void OnFreeRewardButtonClicked()
	{
		LotteryDiyFreeRewardPopup.Parameter param = new LotteryDiyFreeRewardPopup.Parameter();
		param.freeClaimedHandler = UpdateUI;
		UIManager.inst.OpenPopup("LotteryDiy/LotteryDiyFreeRewardPopup", param);
	}

	private int NextStep
	{
		get
		{
			int opened = 0;
			foreach (LotteryDiyBaseData.RewardData reward in LotteryDiyPayload.Instance.LotteryData.LotteryPrevItemDict.Values)
			{
				if (reward.isOpen)
					opened++;
			}
			return opened + 1;
		}
	}

	protected override void OnItemTapped(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea, Vector3 itemPosition)
	{
		if (rewardData.isOpen)
			return;
		LotteryDiyBaseData lotteryData = LotteryDiyPayload.Instance.LotteryData;
		if (lotteryData.SpendItemCount < lotteryData.GetSpendNumberByIndex(NextStep))
		{
			OnFreeRewardButtonClicked();
			return;
		}
		foreach (KeyValuePair<int, LotteryDiyBaseData.RewardData> pair in lotteryData.LotteryPrevItemDict)
		{
			if (pair.Value == rewardData)
			{
				int index = pair.Key;
				LotteryDiyPayload.Instance.OpenLottery(index, (bool ret, object data) => OnDrawn(ret, index));
				return;
			}
		}
	}

	private void OnDrawn(bool ret, int index)
	{
		if (!ret)
			return;
		LotteryDiyBaseData.RewardData reward = LotteryDiyPayload.Instance.LotteryData.GetRewardDataByIndex(index);
		ItemStaticInfo itemInfo = reward != null ? ConfigManager.inst.DB_Items.GetItem(reward.itemId) : null;
		if (itemInfo != null)
		{
			RewardsCollectionAnimator.Instance.Clear();
			ItemRewardInfo.Data info = new ItemRewardInfo.Data();
			info.icon = itemInfo.ImagePath;
			info.count = reward.number;
			RewardsCollectionAnimator.Instance.items.Add(info);
			RewardsCollectionAnimator.Instance.CollectItems(false);
		}
		if (LotteryDiyPayload.Instance.LotteryData.IsPrevLotteryFinished)
		{
			UIManager.inst.CloseDlg();
			LotteryDiyPayload.Instance.ShowFirstLotteryScene();
			return;
		}
		UpdateUI();
	}

	protected override void UpdateUI()
	{
		base.UpdateUI();
		LotteryDiyBaseData lotteryData = LotteryDiyPayload.Instance.LotteryData;
		spendItemText.text = Utils.FormatThousands(lotteryData.SpendItemCount.ToString());
		long cost = lotteryData.GetSpendNumberByIndex(NextStep);
		drawCostText.text = cost.ToString();
		drawCostText.color = lotteryData.SpendItemCount < cost ? Color.red : Color.white;
		ItemStaticInfo spendInfo = ConfigManager.inst.DB_Items.GetItem(lotteryData.SpendItem);
		if (spendInfo != null)
		{
			BuilderFactory.Instance.HandyBuild(spendItemTexture, spendInfo.ImagePath, null, true, false, string.Empty);
		}

		Dictionary<int, LotteryDiyBaseData.RewardData> slots = lotteryData.LotteryPrevItemDict;
		for (int i = 1; i <= slots.Count; i++)
		{
			if (!slots.ContainsKey(i))
				continue;
			LotteryDiyItemRenderer itemRenderer = CreateItemRenderer(slots[i], LotteryDiyPayload.LotteryArea.RIGHT, grid.gameObject);
			// A closed slot shows its back: no icon or count.
			NGUITools.SetActive(itemRenderer.itemTexture.gameObject, slots[i].isOpen);
			NGUITools.SetActive(itemRenderer.itemCount.gameObject, slots[i].isOpen);
		}
		grid.Reposition();
	}
}
