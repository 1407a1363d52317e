/*
 * Fills one reward row: a rank label, then one icon per configured reward item, cloned from a
 * hidden template into the grid. Each SetData destroys the icons of the previous call first. Every
 * icon gets the same click, press and release delegates passed in.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a ranking's reward list: the band of ranks ("1", "4-10") and one icon per reward
/// item with its amount. The icons' data holds the item id for the tips the popup shows.
/// </summary>
public class PitRewardItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelRank;
    [SerializeField] private UIGrid _rewardItemContainer;
    [SerializeField] private Icon _iconTemplate;

    private readonly List<Icon> _allIcon = new List<Icon>();

    public void SetData(RankRangeRewardInfo info, Icon.OnIconEventDelegate onClick, Icon.OnIconEventDelegate onPress, Icon.OnIconEventDelegate onRelease)
    {
        // A band whose min is at least its max shows one number: min 1 and max 1 give "1"; min 4
        // and max 10 give "4-10".
        _labelRank.text = info.rankMin >= info.rankMax ? info.rankMin.ToString() : info.rankMin + "-" + info.rankMax;

        DestroyAllIcon();
        _iconTemplate.gameObject.SetActive(false);
        if (info.rewards != null)
        {
            foreach (Reward.RewardsValuePair itemReward in info.rewards.GetRewards())
            {
                ItemStaticInfo itemConfig = ConfigManager.inst.DB_Items.GetItem(itemReward.internalID);
                // Rewards whose item id has no config entry are skipped, so the row may show fewer
                // icons than rewards.
                if (itemConfig == null)
                    continue;
                IconData iconData = new IconData(itemConfig.ImagePath, new string[] { itemReward.value.ToString() });
                // The item id rides on the icon data, so the delegates can tell which item was
                // touched.
                iconData.Data = itemReward.internalID;

                Icon icon = CreateIcon();
                icon.OnIconClickDelegate = onClick;
                icon.OnIconPressDelegate = onPress;
                icon.OnIconRelaseDelegate = onRelease;
                icon.StopAutoFillName();
                icon.FeedData(iconData);
            }
        }
        _rewardItemContainer.Reposition();
    }

    private Icon CreateIcon()
    {
        GameObject obj = Object.Instantiate<GameObject>(_iconTemplate.gameObject);
        obj.transform.SetParent(_rewardItemContainer.transform, false);
        obj.SetActive(true);
        Icon icon = obj.GetComponent<Icon>();
        _allIcon.Add(icon);
        return icon;
    }

    private void DestroyAllIcon()
    {
        for (int i = 0; i < _allIcon.Count; i++)
        {
            if (_allIcon[i])
            {
                _allIcon[i].transform.SetParent(null);
                Object.Destroy(_allIcon[i].gameObject);
            }
        }
        _allIcon.Clear();
    }
}
