/*
 * Fills one score-threshold row of the event. It compares the individual and alliance scores
 * passed to SetData with the row's two requirements, colours each requirement green or red, and
 * shows a tick or a cross for it. The achieved label appears only when both requirements are met.
 * It then builds an ordered list of up to eight rewards, skips the empty ones, and feeds the rest
 * into the reward icon slots in order. Each filled icon shows an item tooltip on press or click
 * and hides it on release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FallenKnightScoreReqItemRenderer : MonoBehaviour
{
	public UILabel rankRewardNum;
	public UILabel individualPointsReq;
	public UILabel alliancePointsReq;
	public UILabel resultAchieved;
	public UILabel resultUnachieved;
	public GameObject tickIcon1;
	public GameObject tickIcon2;
	public GameObject crossIcon1;
	public GameObject crossIcon2;
	public IconInfo[] itemIconInfos;

	private FallenKnightScoreReqInfo scoreReqInfo;
	private long individualScore;
	private long allianceScore;
	private Dictionary<int, RankRewardPair> dicScoreReqInfo = new Dictionary<int, RankRewardPair>();

	/// <summary>
	/// Stores the threshold and both scores, then redraws at once. UpdateUI reads only these
	/// fields, so it needs SetData to have run first.
	/// </summary>
	public void SetData(FallenKnightScoreReqInfo info, long selfScore, long allianceScore)
	{
		scoreReqInfo = info;
		individualScore = selfScore;
		this.allianceScore = allianceScore;
		UpdateUI();
	}

	public void UpdateUI()
	{
		// The reward number is the id that the score-requirement table returns for this threshold,
		// inserted into the localized template.
		rankRewardNum.text = string.Format(Utils.XLAT("event_fallen_knight_points_reward"), ConfigManager.inst._DB_FallenKnightScoreReq.GetScoreInfoId(scoreReqInfo));
		individualPointsReq.text = string.Format(Utils.XLAT("event_fallen_knight_required_player_points"), scoreReqInfo.IndividualReqScore);
		alliancePointsReq.text = string.Format(Utils.XLAT("event_fallen_knight_required_alliance_points"), scoreReqInfo.AllianceReqScore);

		// Equal counts as reached: a score of 500 against a requirement of 500 turns the label
		// green.
		if (individualScore >= scoreReqInfo.IndividualReqScore)
		{
			individualPointsReq.color = Color.green;
			tickIcon1.gameObject.SetActive(true);
		}
		else
		{
			individualPointsReq.color = Color.red;
			crossIcon1.SetActive(true);
		}

		if (allianceScore >= scoreReqInfo.AllianceReqScore)
		{
			alliancePointsReq.color = Color.green;
			tickIcon2.SetActive(true);
		}
		else
		{
			alliancePointsReq.color = Color.red;
			crossIcon2.SetActive(true);
		}

		// Achieved needs both requirements; missing either one shows the unachieved label instead.
		if (individualScore < scoreReqInfo.IndividualReqScore || allianceScore < scoreReqInfo.AllianceReqScore)
			resultUnachieved.gameObject.SetActive(true);
		else
			resultAchieved.gameObject.SetActive(true);

		// Keys 0 to 7 fix the display order: fund, honor, then the six rank rewards. The loop
		// below reads entries by index, so the keys must stay contiguous from 0.
		dicScoreReqInfo.Clear();
		dicScoreReqInfo.Add(0, new RankRewardPair { rankRewardName = "alliance_fund", rankRewardCount = scoreReqInfo.RewardFund.ToString() });
		dicScoreReqInfo.Add(1, new RankRewardPair { rankRewardName = "alliance_honor", rankRewardCount = scoreReqInfo.RewardHonor.ToString() });
		dicScoreReqInfo.Add(2, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_1, rankRewardCount = scoreReqInfo.RankRewardValue_1 });
		dicScoreReqInfo.Add(3, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_2, rankRewardCount = scoreReqInfo.RankRewardValue_2 });
		dicScoreReqInfo.Add(4, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_3, rankRewardCount = scoreReqInfo.RankRewardValue_3 });
		dicScoreReqInfo.Add(5, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_4, rankRewardCount = scoreReqInfo.RankRewardValue_4 });
		dicScoreReqInfo.Add(6, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_5, rankRewardCount = scoreReqInfo.RankRewardValue_5 });
		dicScoreReqInfo.Add(7, new RankRewardPair { rankRewardName = scoreReqInfo.RankReward_6, rankRewardCount = scoreReqInfo.RankRewardValue_6 });

		int iconIndex = 0;
		for (int i = 0; i < dicScoreReqInfo.Count; i++)
		{
			RankRewardPair pair = dicScoreReqInfo[i];
			long rewardCount = 0L;
			// The count text is parsed into rewardCount. Text that does not parse leaves it at 0,
			// and that entry is skipped just like one with an empty name.
			DB.DatabaseTools.UpdateData(pair.rankRewardCount, ref rewardCount);
			if (string.IsNullOrEmpty(pair.rankRewardName) || rewardCount <= 0L)
				continue;

			// iconIndex advances only for shown rewards. For example, if fund, honor and
			// RankReward_1 fill slots 0 to 2 and RankReward_2 is skipped, RankReward_3 takes slot
			// 3.
			IconData iconData = GetIconData(pair.rankRewardName, pair.rankRewardCount);
			IconInfo iconInfo = itemIconInfos[iconIndex];
			iconInfo.itemIcon.OnIconClickDelegate = OnIconClick;
			iconInfo.itemIcon.OnIconPressDelegate = OnIconPress;
			iconInfo.itemIcon.OnIconRelaseDelegate = OnIconRelease;
			iconInfo.itemIcon.FeedData(iconData);
			iconInfo.itemName.text = iconData.contents[0];
			iconInfo.itemNumber.text = Utils.FormatThousands(pair.rankRewardCount.ToString());
			iconInfo.itemName.transform.parent.gameObject.SetActive(true);
			// Fund and honor rewards carry no item id in Data, so they get the default background.
			if (iconData.Data == null)
				iconInfo.itemIcon.LoadDefaultBackgroud();
			iconIndex++;
		}
	}

	private void OnIconClick(Icon icon)
	{
		// Data holds the item's internal id set by GetIconData. A click shows the tip at once, a
		// press shows it after a delay, and a release cancels it.
		IconData iconData = icon.data as IconData;
		if (iconData != null && iconData.Data != null)
		{
			long itemId = (long)iconData.Data;
			Utils.ShowItemTip(itemId, icon.mBorder, 0L, 0L, 0);
		}
	}

	private void OnIconPress(Icon icon)
	{
		IconData iconData = icon.data as IconData;
		if (iconData != null && iconData.Data != null)
		{
			long itemId = (long)iconData.Data;
			Utils.DelayShowTip(itemId, icon.mBorder, 0L, 0L, 0);
		}
	}

	private void OnIconRelease(Icon icon)
	{
		Utils.StopShowItemTip();
	}

	/// <summary>
	/// Fund and honor rewards are matched by substring and drawn from the alliance texture folder
	/// with a localized name. Any other name is parsed as an item id and looked up in the item
	/// table, whose image, localized name and internal id fill the icon. contents[0] becomes the
	/// name label text and contents[1] holds the raw count.
	/// </summary>
	private IconData GetIconData(string item_id, string count)
	{
		IconData iconData = new IconData();
		iconData.contents = new string[2];
		if (item_id.Contains("alliance_fund") || item_id.Contains("alliance_honor"))
		{
			iconData.image = "Texture/Alliance/" + item_id;
			iconData.contents[0] = Utils.XLAT(item_id.Contains("alliance_fund") ? "id_fund" : "id_honor");
		}
		else
		{
			long itemId = 0L;
			DB.DatabaseTools.UpdateData(item_id, ref itemId);
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
			iconData.image = itemInfo.ImagePath;
			iconData.contents[0] = itemInfo.LocName;
			iconData.Data = itemInfo.internalId;
		}
		iconData.contents[1] = count;
		return iconData;
	}

	/// <summary>
	/// One reward slot as wired in the inspector: the icon plus its name and count labels. The name
	/// label's parent is activated when the slot is filled.
	/// </summary>
	[Serializable]
	public class IconInfo
	{
		public Icon itemIcon;
		public UILabel itemName;
		public UILabel itemNumber;
	}

	public class RankRewardPair
	{
		public string rankRewardName;
		public string rankRewardCount;
	}
}
