/*
 * Shows one rank tier of alliance boss rewards as a row of item icons. SetData stores the boss
 * definition and the tier's ratio record, then UpdateUI works out the scaled amounts and fills the
 * icon slots in order. Alliance fund and honor come first, followed by each of the boss's item
 * rewards. Clicking, pressing and releasing an icon shows, delays or hides the item tip for that
 * icon.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AllianceBossRewardItemRenderer : MonoBehaviour
{
    [Serializable]
    public class IconInfo
    {
        public Icon itemIcon;
        public UILabel itemName;
        public UILabel itemNumber;

    }
    public UILabel title;
    public UILabel subtitle;
    public IconInfo[] itemIconInfos;

    public class RankRewardPair
    {
        public string rankRewardName;
        public long rankRewardCount;
    }

    private AllianceBossInfo rankRewardInfo;
    private AllianceBossRankRewardInfo rankRewardRatioInfo;
    private Dictionary<int, RankRewardPair> dicRankReward = new Dictionary<int, RankRewardPair>();

    /// <summary>
    /// If either argument is null, the call does nothing, so the fields and labels keep whatever
    /// they showed before.
    /// </summary>
    public void SetData(AllianceBossInfo info, AllianceBossRankRewardInfo rankRewardRatioInfo)
    {
        if(info == null || rankRewardRatioInfo == null)
        {
            return;
        }

        this.rankRewardInfo = info;
        this.rankRewardRatioInfo = rankRewardRatioInfo;
        UpdateUI();
    }

    public void UpdateUI()
    {
        title.text = Utils.XLAT("event_ranking_rewards_name");
        subtitle.text = string.Format(Utils.XLAT("event_rank_num"), rankRewardRatioInfo.rank);

        // Each entry holds a reward name and its scaled amount. Keys run 0 and 1 for fund and
        // honor, then 2 and up for each item reward. The fill loop below reads them in key order.
        // Clearing first lets UpdateUI be called again without a duplicate-key exception.
        dicRankReward.Clear();
        // The product is truncated by the long cast. For example, fund 1000 with fundRatio 0.25
        // gives 250, but a product of 0.9 gives 0, and that entry is then skipped.
        dicRankReward.Add(0, new RankRewardPair { rankRewardName = "alliance_fund", rankRewardCount = (long)(rankRewardInfo.fund * rankRewardRatioInfo.fundRatio) });
        dicRankReward.Add(1, new RankRewardPair { rankRewardName = "alliance_honor", rankRewardCount = (long)(rankRewardInfo.honor * rankRewardRatioInfo.honorRatio) });

        var allRewards = rankRewardInfo.AllRewards;
        var rewardRatios = rankRewardRatioInfo.GetRewardRatioDic();
        for (int i = 0; i < allRewards.Count; i++)
        {
            var info = allRewards[i];
            // The ratio is looked up by the reward's list position i, not by its item id.
            dicRankReward.Add(i + 2, new RankRewardPair { rankRewardName = info.internalID.ToString(), rankRewardCount = (long)(info.value * rewardRatios[i]) });
        }

        // Icon slots are filled back to back, so a skipped reward leaves no gap. Slots beyond
        // itemCount are left as they were.
        int itemCount = 0;
        for (int i = 0; i < dicRankReward.Count; i++)
        {
            if (string.IsNullOrEmpty(dicRankReward[i].rankRewardName) || dicRankReward[i].rankRewardCount <= 0)
            {
                continue;
            }

            IconData data = GetIconData(dicRankReward[i].rankRewardName, dicRankReward[i].rankRewardCount);

            itemIconInfos[itemCount].itemIcon.OnIconClickDelegate = OnIconClick;
            itemIconInfos[itemCount].itemIcon.OnIconPressDelegate = OnIconPress;
            itemIconInfos[itemCount].itemIcon.OnIconRelaseDelegate = OnIconRelease;
            itemIconInfos[itemCount].itemIcon.FeedData(data);

            itemIconInfos[itemCount].itemName.text = data.contents[0];
            itemIconInfos[itemCount].itemNumber.text = Utils.FormatThousands(dicRankReward[i].rankRewardCount.ToString());

            itemIconInfos[itemCount].itemName.transform.parent.gameObject.SetActive(true);
            itemCount += 1;
        }
    }

    private void OnIconClick(Icon icon)
    {
        IconData iconData = icon.data as IconData;
        if (iconData != null && iconData.Data != null)
        {
            long internalId = (long)iconData.Data;
            Utils.ShowItemTip(internalId, icon.mBorder.transform);
        }
    }

    private void OnIconPress(Icon icon)
    {
        IconData iconData = icon.data as IconData;
        if (iconData != null && iconData.Data != null)
        {
            long internalId = (long)iconData.Data;
            Utils.DelayShowTip(internalId, icon.mBorder.transform);
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    /// <summary>
    /// For fund and honor, Data is never set, so the click and press handlers show no tip for them.
    /// For items, the id string fills value, which is then used to look up the item definition.
    /// </summary>
    private IconData GetIconData(string item_id, long count)
    {
        IconData data = new IconData();
        data.contents = new string[2];

        if (item_id.Contains("alliance_fund") || item_id.Contains("alliance_honor"))
        {
            data.image = "Texture/Alliance/" + item_id;
            data.contents[0] = Utils.XLAT(item_id.Contains("alliance_fund") ? "id_fund" : "id_honor");
        }
        else
        {
            long value = 0;
            DB.DatabaseTools.UpdateData(item_id, ref value);
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(value);
            data.Data = item.internalId;
            data.image = item.ImagePath;
            data.contents[0] = item.LocName;
        }

        data.contents[1] = count.ToString();
        return data;
    }
}
