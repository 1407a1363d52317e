/*
 * One rank reward row of the fallen knight event: the rank range and up to eight rewards (the
 * alliance fund, the honor and six items) in the icon slots, empty ones skipped. An item icon
 * shows the item's tip on press or click and hides it on release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FallenKnightRankRewardItemRenderer : MonoBehaviour
{
	public UILabel rankLabel;
	public IconInfo[] itemIconInfos;

	public void SetData(FallenKnightRankRewardInfo info)
	{
		rankLabel.text = info.MinRank == info.MaxRank
			? string.Format(Utils.XLAT("event_rank_num"), info.MinRank)
			: string.Format(Utils.XLAT("event_rank_num"), info.MinRank + "-" + info.MaxRank);

		List<KeyValuePair<string, string>> rewards = new List<KeyValuePair<string, string>>();
		rewards.Add(new KeyValuePair<string, string>("alliance_fund", info.RewardFund.ToString()));
		rewards.Add(new KeyValuePair<string, string>("alliance_honor", info.RewardHonor.ToString()));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_1, info.RankRewardValue_1));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_2, info.RankRewardValue_2));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_3, info.RankRewardValue_3));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_4, info.RankRewardValue_4));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_5, info.RankRewardValue_5));
		rewards.Add(new KeyValuePair<string, string>(info.RankReward_6, info.RankRewardValue_6));

		for (int i = 0; i < itemIconInfos.Length; i++)
			itemIconInfos[i].itemName.transform.parent.gameObject.SetActive(false);

		int iconIndex = 0;
		for (int i = 0; i < rewards.Count && iconIndex < itemIconInfos.Length; i++)
		{
			long count = 0L;
			DB.DatabaseTools.UpdateData(rewards[i].Value, ref count);
			if (string.IsNullOrEmpty(rewards[i].Key) || count <= 0L)
				continue;
			IconInfo iconInfo = itemIconInfos[iconIndex];
			IconData iconData = GetIconData(rewards[i].Key, rewards[i].Value);
			iconInfo.itemIcon.OnIconClickDelegate = OnIconClick;
			iconInfo.itemIcon.OnIconPressDelegate = OnIconPress;
			iconInfo.itemIcon.OnIconRelaseDelegate = OnIconRelease;
			iconInfo.itemIcon.FeedData(iconData);
			iconInfo.itemName.text = iconData.contents[0];
			iconInfo.itemNumber.text = Utils.FormatThousands(rewards[i].Value);
			iconInfo.itemName.transform.parent.gameObject.SetActive(true);
			if (iconData.Data == null)
				iconInfo.itemIcon.LoadDefaultBackgroud();
			iconIndex++;
		}
	}

	/// <summary>
	/// Fund and honor come from the alliance textures; anything else is an item id.
	/// </summary>
	private IconData GetIconData(string itemKey, string count)
	{
		IconData iconData = new IconData();
		iconData.contents = new string[2];
		if (itemKey == "alliance_fund" || itemKey == "alliance_honor")
		{
			iconData.image = "Texture/Alliance/" + itemKey;
			iconData.contents[0] = Utils.XLAT(itemKey == "alliance_fund" ? "id_fund" : "id_honor");
		}
		else
		{
			long itemId = 0L;
			DB.DatabaseTools.UpdateData(itemKey, ref itemId);
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
			if (itemInfo != null)
			{
				iconData.image = itemInfo.ImagePath;
				iconData.contents[0] = itemInfo.LocName;
				iconData.Data = itemInfo.internalId;
			}
		}
		iconData.contents[1] = count;
		return iconData;
	}

	private void OnIconClick(Icon icon)
	{
		IconData iconData = icon.data as IconData;
		if (iconData != null && iconData.Data != null)
			Utils.ShowItemTip((long)iconData.Data, icon.mBorder, 0L, 0L, 0);
	}

	private void OnIconPress(Icon icon)
	{
		IconData iconData = icon.data as IconData;
		if (iconData != null && iconData.Data != null)
			Utils.DelayShowTip((long)iconData.Data, icon.mBorder, 0L, 0L, 0);
	}

	private void OnIconRelease(Icon icon)
	{
		Utils.StopShowItemTip();
	}

	/// <summary>
	/// One reward slot as wired in the inspector: the icon plus its name and count labels; the
	/// name label's parent shows while the slot is filled.
	/// </summary>
	[Serializable]
	public class IconInfo
	{
		public Icon itemIcon;
		public UILabel itemName;
		public UILabel itemNumber;
	}
}
