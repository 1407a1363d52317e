/*
 * Shows one score-reward tier: its required score, an icon per reward item with tap and hold tips,
 * and one of three state roots. The state comes from AllianceWarPayload's cached score and claimed
 * list. The collect button claims the tier on the server and replaces that shared claimed list. It
 * then raises OnUserScoreClaimed, plays the reward animation and rebuilds itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AllianceWarScoreRewardItem : MonoBehaviour
{
    public event System.Action OnUserScoreClaimed;
    [SerializeField]
    private UILabel _labelScoreRequirement;
    [SerializeField]
    private UIGrid _rewardItemContainer;
    [SerializeField]
    private GameObject _rootCompleted;
    [SerializeField]
    private GameObject _rootUncompleted;
    [SerializeField]
    private GameObject _rootCollected;
    [SerializeField]
    private Icon _iconTemplate;
    private AllianceWarScoreRewardInfo _rewardInfo;
    private readonly List<Icon> _allIcon = new List<Icon>();

    /// <summary>
    /// Clones the inactive template under the grid and records the clone, so DestroyAllIcon can
    /// remove it on the next SetData.
    /// </summary>
    private Icon CreateIcon()
    {
        var obj = UnityEngine.Object.Instantiate<GameObject>(_iconTemplate.gameObject);
        obj.transform.SetParent(_rewardItemContainer.transform, false);
        obj.SetActive(true);
        var icon = obj.GetComponent<Icon>();
        _allIcon.Add(icon);
        return icon;
    }

    private void DestroyAllIcon()
    {
        foreach (var icon in _allIcon)
        {
            if (icon)
            {
                // Detaching first matters because Destroy takes effect at the end of the frame,
                // and the grid's Reposition later in SetData would otherwise still lay out the old
                // icons.
                icon.transform.SetParent(null);
                UnityEngine.Object.Destroy(icon.gameObject);
            }
        }
        _allIcon.Clear();
    }

    private void OnIconClick(Icon icon)
    {
        // Data holds the item id that SetData stored; icons without it show no tip.
        var itemData = icon.data as IconData;
        if (itemData != null && itemData.Data != null)
        {
            var itemId = (long)itemData.Data;
            Utils.ShowItemTip(itemId, icon.mBorder, 0, 0, 0);
        }
    }

    private void OnIconPress(Icon icon)
    {
        var itemData = icon.data as IconData;
        if (itemData != null && itemData.Data != null)
        {
            var itemId = (long)itemData.Data;
            Utils.DelayShowTip(itemId, icon.mBorder, 0, 0, 0);
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    /// <summary>
    /// Hides all three state roots so that SetData can turn on exactly one.
    /// </summary>
    private void Reset()
    {
        _rootCollected.gameObject.SetActive(false);
        _rootUncompleted.gameObject.SetActive(false);
        _rootCompleted.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds everything from rewardInfo, so calling it again, as after a claim, replaces the old
    /// icons. With a score of 500 and a requirement of 300, the tier shows collected if its ID is
    /// in the claimed list and completed if not; with a requirement of 600 it shows uncompleted.
    /// </summary>
    public void SetData(AllianceWarScoreRewardInfo rewardInfo)
    {
        Reset();

        _rewardInfo = rewardInfo;
        _labelScoreRequirement.text = rewardInfo.ScoreReq.ToString();
        DestroyAllIcon();

        var allRewards = _rewardInfo.Rewards.GetRewards();
        foreach (var itemReward in allRewards)
        {
            var itemConfig = ConfigManager.inst.DB_Items.GetItem(itemReward.internalID);
            var iconData = new IconData(itemConfig.ImagePath, new string[] { itemReward.value.ToString() });
            iconData.Data = itemReward.internalID;

            var icon = CreateIcon();
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
            icon.StopAutoFillName();
            icon.FeedData(iconData);
        }

        if (AllianceWarPayload.Instance.UserScore >= rewardInfo.ScoreReq)
        {
            if (AllianceWarPayload.Instance.CliamedRewardList.Contains(rewardInfo.ID))
            {
                _rootCollected.gameObject.SetActive(true);
            }
            else
            {
                _rootCompleted.gameObject.SetActive(true);
            }
        }
        else
        {
            _rootUncompleted.gameObject.SetActive(true);
        }

        _rewardItemContainer.Reposition();
    }

    /// <summary>
    /// Sends the reward id of the last SetData. The reply's "received" list replaces the shared
    /// claimed list, so the SetData call at the end shows this tier as collected.
    /// </summary>
    public void OnButtonCollectClicked()
    {
        UnityEngine.Debug.Log("OnButtonCollectClicked");

        var data = new System.Collections.Hashtable();
        data.Add("reward_id", _rewardInfo.ID);
        RequestManager.inst.SendRequest("AC:gainScoreReward", data, (result, orgData) => {
            if (!result)
            {
                return;
            }

            var hashtable = orgData as System.Collections.Hashtable;
            if (hashtable == null)
            {
                return;
            }

            if (hashtable.ContainsKey("received") && hashtable["received"] != null)
            {
                var alliances = hashtable["received"] as System.Collections.ArrayList;
                AllianceWarPayload.Instance.CliamedRewardList.Clear();

                foreach (var riviveTileIndex in alliances)
                {
                    AllianceWarPayload.Instance.CliamedRewardList.Add(riviveTileIndex.ToString());
                }
            }

            if (OnUserScoreClaimed != null)
            {
                OnUserScoreClaimed();
            }

            // The animator is shared, so it is emptied before this tier's items are queued.
            RewardsCollectionAnimator.Instance.Clear();

            var allRewards = _rewardInfo.Rewards.GetRewards();
            for (int i = 0; i < allRewards.Count; i++)
            {
                var itemReward = allRewards[i];
                var itemConfig = ConfigManager.inst.DB_Items.GetItem(itemReward.internalID);
                var item = new ItemRewardInfo.Data()
                {
                    icon = itemConfig.ImagePath,
                    count = itemReward.value
                };

                RewardsCollectionAnimator.Instance.items.Add(item);
            }

            //play claim special effect
            RewardsCollectionAnimator.Instance.CollectItems(false);

            SetData(_rewardInfo);
        }, true);
    }
}
