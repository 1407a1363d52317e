/*
 * DicePayload is a lazily created singleton that holds the dice event's client state in a
 * DiceData. It sends requests through MessageHub or RequestManager-style ports and decodes the
 * replies into TempDiceData. Derived properties combine that data with config tables and server
 * time to answer questions about visibility, costs, free uses and collectable boxes. Initialize
 * fetches data and subscribes to open and close pushes, and Dispose drops the data and
 * unsubscribes. The ShowCollectEffect overloads queue rewards into the collection animator and
 * play a sound.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UI;
using UnityEngine;

public class DicePayload
{
    /// <summary>
    /// Created on first access to Instance and never reset by this class.
    /// </summary>
    private static DicePayload _instance;

    public static DicePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DicePayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The getter recreates the data after Dispose sets it to null, so callers always get an
    /// object. UpdateScore and UpdateTodayPlayTimes use the field directly and therefore skip their
    /// write when it is null.
    /// </summary>
    private DiceData _tempDiceData = new DiceData();
    public DiceData TempDiceData
    {
        get
        {
            if (_tempDiceData == null)
            {
                _tempDiceData = new DiceData();
            }
            return _tempDiceData;
        }
    }

    public string Theme
    {
        get
        {
            // A group with themeId 3 gives "dice_theme_entrance_3", and an unknown group falls
            // back to theme 1. DiceHUD uses this string as the effect prefab name.
            DiceGroupInfo groupInfo = ConfigManager.inst.DB_DiceGroup.Get( TempDiceData.GroupId );
            if( groupInfo != null )
            {
                return "dice_theme_entrance_" + groupInfo.themeId;
            }
            return "dice_theme_entrance_1";
        }
    }

    public string Title
    {
        get
        {
            DiceGroupInfo groupInfo = ConfigManager.inst.DB_DiceGroup.Get(TempDiceData.GroupId);
            if (groupInfo != null)
            {
                return groupInfo.Title;
            }
            return string.Empty;
        }
    }

    public bool EntranceShow{
        get {
            // The start is inclusive and the end exclusive: the entrance is visible while
            // StartTime <= now < EndTime.
            return (TempDiceData.EndTime > NetServerTime.inst.ServerTimestamp) && 
                   (TempDiceData.StartTime <= NetServerTime.inst.ServerTimestamp);
        }
    }

    public bool HasRewardCollectByScore
    {
        get
        {
            List<DiceScoreBoxInfo> scoreBoxInfoList = ConfigManager.inst.DB_DiceScoreBox.DiceScoreBoxList;
            if (scoreBoxInfoList != null)
            {
                for (int i = 0; i < scoreBoxInfoList.Count; i++)
                {
                    // Box i counts as collectable when its score threshold is reached and its
                    // status entry is 0; boxes with no status entry are skipped. For example, with
                    // score 120, thresholds [50,100,200] and statuses {0:1,1:0}, box 1 makes this
                    // true.
                    if (scoreBoxInfoList[i].score <= TempDiceData.Score &&
                       TempDiceData.ScoreStatusDict.ContainsKey(i) && TempDiceData.ScoreStatusDict[i] == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool HasEnoughGold2Refresh
    {
        get
        {
            // A missing cost config makes RefreshCost 0, so any non-negative gold amount passes.
            return PlayerData.inst.userData.currency.gold >= RefreshCost;
        }
    }

    public bool IsRefreshFree {
        get {
            GameConfigInfo freeConfig = ConfigManager.inst.DB_GameConfig.GetData("dice_refresh_free_daily_number");
            // A refresh is free while the used count is below the configured daily number. For
            // example, a config of 1 with 0 used is free. A missing config is never free.
            if (freeConfig != null &&
                freeConfig.ValueInt > TempDiceData.DiceRewardRefreshTimes)
            {
                return true;
            }
            return false;
        }
    }


    public int RefreshCost {
        get {
            GameConfigInfo refreshCostConfig = ConfigManager.inst.DB_GameConfig.GetData("dice_refresh_costgold");
            if(refreshCostConfig != null)
            {
                return refreshCostConfig.ValueInt;
            }
            return 0;
        }
    }

    public bool IsDiceOneFree {
        get {
            GameConfigInfo freeConfig = ConfigManager.inst.DB_GameConfig.GetData("dice_free_daily_number");
            // Same rule for dice plays: free while today's play count is below the configured
            // daily number.
            if (freeConfig != null &&
                freeConfig.ValueInt > TempDiceData.DicePlayTimes)
            {
                return true;
            }
            return false;
        }
    }

    public int DiceOneCost
    {
        get
        {
            DiceGroupInfo diceGroupInfo = ConfigManager.inst.DB_DiceGroup.Get(TempDiceData.GroupId);
            if (diceGroupInfo != null)
            {
                // A missing group gives a cost of 0, so HasEnoughProps2PlayOne passes for any
                // props count of zero or more. DiceTenCost behaves the same way.
                return diceGroupInfo.PlayOneCost;
            }
            return 0;
        }
    }

    public int DiceTenCost
    {
        get
        {
            DiceGroupInfo diceGroupInfo = ConfigManager.inst.DB_DiceGroup.Get(TempDiceData.GroupId);
            if (diceGroupInfo != null)
            {
                return diceGroupInfo.PlayTenCost;
            }
            return 0;
        }
    }

    public bool HasEnoughProps2PlayOne
    {
        get
        {
            return TempDiceData.PropsCount >= DiceOneCost;
        }
    }

    public bool HasEnoughProps2PlayTen
    {
        get
        {
            return TempDiceData.PropsCount >= DiceTenCost;
        }
    }

    public int GetLeftDiceNum(DiceData.RewardData rewardData)
    {
        // Rewards are scanned in dictionary order. Score rewards match on Amount and others on
        // ItemId, and the result is the first match's key plus one, or 0 if there is no match. For
        // example, a match at key 2 returns 3.
        foreach (var item in TempDiceData.RewardsDict)
        {
            if(rewardData.IsRewardScore)
            {
                if(rewardData.Amount == item.Value.Amount)
                {
                    return item.Key + 1;
                }
            }
            else
            {
                if(rewardData.ItemId == item.Value.ItemId)
                {
                    return item.Key + 1;
                }
            }
        }
        return 0;
    }

    #region Public Methods

    public void ShowDiceScene()
    {
        RequestServerData((ret, data) =>
        {
            if (ret)
            {
                UIManager.inst.OpenDlg("Dice/DicePlayDlg", null, true, true, true);
            }
        });
    }

    public void Initialize()
    {
        // With no callback, the initial fetch takes the SendLoader path. Both pushes decode into
        // the same data.
        RequestServerData();
        MessageHub.inst.GetPortByAction("open_craps").AddEvent(DiceDataPush);
        MessageHub.inst.GetPortByAction("close_craps").AddEvent(DiceDataPush);
    }

    public void Dispose()
    {
        // The next access to TempDiceData creates a fresh, empty DiceData.
        _tempDiceData = null;
        MessageHub.inst.GetPortByAction("open_craps").RemoveEvent(DiceDataPush);
        MessageHub.inst.GetPortByAction("close_craps").RemoveEvent(DiceDataPush);
    }

    public void ShowCollectEffect(long itemId, int count)
    {
        // Clearing the animator first drops anything still queued. The list overloads below clear
        // too, but only when their list is non-empty.
        RewardsCollectionAnimator.Instance.Clear();
        Item2RewardInfo.Data itemData = new Item2RewardInfo.Data();
        itemData.count = count;
        itemData.itemid = itemId;
        RewardsCollectionAnimator.Instance.items2.Add(itemData);
        RewardsCollectionAnimator.Instance.CollectItems2(false);

        AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
    }

    public void ShowCollectEffect(List<Item2RewardInfo.Data> rewards)
    {
        // A null or empty list plays neither the animation nor the sound.
        if (rewards != null && rewards.Count > 0)
        {
            RewardsCollectionAnimator.Instance.Clear();

            foreach (var reward in rewards)
            {
                RewardsCollectionAnimator.Instance.items2.Add(reward);
            }

            RewardsCollectionAnimator.Instance.CollectItems2(false);
            AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
        }
    }

    public void ShowCollectEffect(List<RewardScoreInfo.Data> scores)
    {
        if (scores != null && scores.Count > 0)
        {
            RewardsCollectionAnimator.Instance.Clear();

            foreach (var score in scores)
            {
                RewardsCollectionAnimator.Instance.scores.Add(score);
            }

            RewardsCollectionAnimator.Instance.CollectScore(false);
            AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
        }
    }

    public void RefreshDiceData(System.Action<bool, object> callback = null)
    {
        var hashtable = new Hashtable();
        hashtable.Add("uid", PlayerData.inst.uid);

        MessageHub.inst.
                  GetPortByAction("casino:refreshCraps").
                  SendRequest(hashtable, (bool ret, object data) =>
                  {
                      // The reply is decoded whatever ret is. Data that is not a Hashtable becomes
                      // null, and Decode ignores it.
                      Decode(data as Hashtable);
                      if (callback != null)
                      {
                          callback(ret, data);
                      }
                  });

    }

    public void PlayDice(int playCount, System.Action<bool, object> callback = null)
    {
        var hashtable = new Hashtable();
        hashtable.Add("uid", PlayerData.inst.uid);
        hashtable.Add("number", playCount);

        MessageHub.inst.
                  GetPortByAction("casino:crap").
                  SendRequest(hashtable, (bool ret, object data) =>
        {
            // Only the score and today's play count are taken from this reply, not a full decode.
            // The callback receives the raw reply.
            UpdateScore(data as Hashtable);
            UpdateTodayPlayTimes(data as Hashtable);

            if (callback != null)
            {
                callback(ret, data);
            }
        });
    }

    public void ExchangeDiceReward(int line, int index, System.Action<bool, object> callback = null)
    {
        var hashtable = new Hashtable();
        hashtable.Add("uid", PlayerData.inst.uid);
        hashtable.Add("line", line);
        hashtable.Add("index", index);

        MessageHub.inst.
                  GetPortByAction("casino:exchangeCrapsReward").
                  SendRequest(hashtable, (bool ret, object data) =>
                  {
                      // As with the refresh, the reply is decoded even when ret is false.
                      Decode(data as Hashtable);
                      if (callback != null)
                      {
                          callback(ret, data);
                      }
                  });

    }

    public void RequestServerData(System.Action<bool, object> callback = null)
    {
        var hashtable = new Hashtable();
        hashtable.Add("uid", PlayerData.inst.uid);

        // With a callback the request goes through SendRequest, and without one through
        // SendLoader. Both decode only when ret is true.
        if (callback != null)
        {
            MessageHub.inst.GetPortByAction("casino:getCrapsInfo").SendRequest(hashtable, (bool ret, object data) =>
            {
                if (ret)
                {
                    Decode(data as Hashtable);
                }

                if (callback != null)
                {
                    callback(ret, data);
                }
            });
        }
        else
        {
            MessageHub.inst.GetPortByAction("casino:getCrapsInfo").SendLoader(hashtable, (bool ret, object data) =>
            {
                if (ret)
                {
                    Decode(data as Hashtable);
                }
            });
        }
    }
    #endregion

    private void DiceDataPush(object data)
    {
        // Status entries are cleared before decoding, so afterwards the dictionary holds only what
        // the decode of this push adds.
        TempDiceData.ScoreStatusDict.Clear();
        Decode(data as Hashtable);
    }

    private void UpdateScore(Hashtable data)
    {
        if (data != null && data.ContainsKey("integral"))
        {
            long score = 0;
            // TryParse sets the value to 0 on failure, so an unparsable value stores a score of 0.
            long.TryParse(data["integral"].ToString(), out score);
            if (_tempDiceData != null)
            {
                _tempDiceData.Score = score;
            }
        }
    }

    private void UpdateTodayPlayTimes(Hashtable data)
    {
        if (data != null && data.ContainsKey("today_crap"))
        {
            int playTimes = 0;
            int.TryParse(data["today_crap"].ToString(), out playTimes);
            if (_tempDiceData != null)
            {
                _tempDiceData.DicePlayTimes = playTimes;
            }
        }
    }

    private void Decode(Hashtable data)
    {
        // A null argument, which includes a reply that was not a Hashtable, leaves the data
        // untouched.
        if (data == null) return;

        TempDiceData.Decode(data);
    }
}
