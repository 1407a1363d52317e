/*
 * Holds the player's dice event state as sent by the server and derives values by joining it with
 * config tables: group info, item info and score boxes, plus the player's item inventory. Decode
 * hands each scalar field to DatabaseTools.UpdateData by key. It replaces the score status and
 * reward lists only when the server sends a non-empty list. The props, gold-claim and free-reward
 * properties all look up the group config by _groupId, so they depend on Decode having set it.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public partial class DiceData
{
    #region Data Params
    /// <summary>
    /// Server key names, which differ from the property names; for example, the score arrives under
    /// "integral".
    /// </summary>
    public struct Params
    {
        public const string START_TIME = "start_time";
        public const string END_TIME = "end_time";
        public const string GROUP_ID = "group_id";
        public const string SCORE = "integral";
        public const string SCORE_REWARD = "integral_reward";
        public const string REWARD_LIST = "reward_list";
        public const string DICE_PLAY_TIMES = "today_crap";
        public const string REWARD_REFRESH_TIMES = "today_refresh";
        public const string CURRENT_GOLD = "current_gold";
        public const string GOLD_CLAIM_NUMBER = "gold_claim_number";
        public const string GET_ITEM_DAILY_SCORE = "get_item_daily_score";
        public const string GET_ITEM_DAILY_NUMBER = "get_item_daily_number";
        public const string CURRENT_DAILY_SCORE = "current_daily_score";
        public const string DAILY_IS_CLAIM = "daily_is_claim";
    }
    #endregion

    private long _startTime = 0;
    private long _endTime = 0;
    private long _groupId = 0;
    private long _score = 0;
    private long _dicePlayTimes = 0;
    private long _diceRewardRefreshTimes = 0;
    protected long _currentGold = 0;
    protected long _getItemDailyScore = 0;
    protected long _getItemDailyNumber = 0;
    /// <summary>
    /// Starts as true, so HasFreeReward's daily condition stays false until a decode sets it
    /// otherwise.
    /// </summary>
    protected bool _dailyIsClaim = true;
    protected long _currentDailyScore = 0;
    protected long _goldClaimNumber = 0;
    /// <summary>
    /// Maps a position in the server's score reward list to a status. CanExchangeRewardCount treats
    /// a status of zero or less as not yet taken.
    /// </summary>
    private Dictionary<int, int> _scoreStatusDict = new Dictionary<int, int>();
    private Dictionary<int, RewardData> _rewardsDict = new Dictionary<int, RewardData>();

    public long StartTime { get { return _startTime; } }

    public long EndTime { get { return _endTime; } }

    public long GroupId { get { return _groupId; } }

    /// <summary>
    /// Returns 0 when the group is not in config. PropsName and PropsImagePath then look up item 0.
    /// </summary>
    public long PropsId
    {
        get
        {
            DiceGroupInfo groupInfo = ConfigManager.inst.DB_DiceGroup.Get(_groupId);
            if (groupInfo != null)
            {
                return groupInfo.propsId;
            }
            return 0;
        }
    }

    public string PropsName
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(PropsId);
            if (item != null)
            {
                return item.LocName;
            }
            return string.Empty;
        }
    }

    public string PropsImagePath
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(PropsId);
            if (item != null)
            {
                return item.ImagePath;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads the quantity from the player's item table, or 0 when the item is not held.
    /// </summary>
    public long PropsCount
    {
        get
        {
            ConsumableItemData data = DBManager.inst.DB_Item.Get(PropsId);
            if (data != null)
            {
                return data.quantity;
            }
            return 0;
        }
    }

    public long Score { get { return _score; } set { _score = value; } }

    public Dictionary<int, int> ScoreStatusDict { get { return _scoreStatusDict; } }

    /// <summary>
    /// Pairs config row i with status i, so both lists must share their order. For example, with
    /// scores [100, 300, 600], statuses [1, 0, 0] and Score 350, row 0 is skipped for its status,
    /// row 1 counts, and row 2 is above the score, giving 1. Rows with no status entry are not
    /// counted.
    /// </summary>
    public int CanExchangeRewardCount
    {
        get
        {
            int count = 0;
            List<DiceScoreBoxInfo> scoreBoxList = ConfigManager.inst.DB_DiceScoreBox.DiceScoreBoxList;
            if (scoreBoxList != null)
            {
                for (int i = 0; i < scoreBoxList.Count; i++)
                {
                    if (ScoreStatusDict.ContainsKey(i) && ScoreStatusDict[i] <= 0 && scoreBoxList[i].score <= Score)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    public Dictionary<int, RewardData> RewardsDict { get { return _rewardsDict; } }

    public long DicePlayTimes { get { return _dicePlayTimes; } set { _dicePlayTimes = value; } }

    public long DiceRewardRefreshTimes { get { return _diceRewardRefreshTimes; } }

    public virtual long CurrentGold { get { return _currentGold; } }

    public virtual long GetItemDailyScore { get { return _getItemDailyScore; } }

    public virtual long GetItemDailyNumber { get { return _getItemDailyNumber; } }

    public virtual long CurrentDailyScore { get { return _currentDailyScore; } }

    public virtual bool DailyIsClaim { get { return _dailyIsClaim; } }

    public virtual long GoldClaimNumber { get { return _goldClaimNumber; } }

    public int GetTargetItemGold
    {
        get
        {
            DiceGroupInfo groupInfo = ConfigManager.inst.DB_DiceGroup.Get(_groupId);
            if (groupInfo != null)
            {
                return groupInfo.getPropsNeedGold;
            }
            return 0;
        }
    }

    public int GetTargetItemGoldNumber
    {
        get
        {
            DiceGroupInfo groupInfo = ConfigManager.inst.DB_DiceGroup.Get(_groupId);
            if (groupInfo != null)
            {
                return groupInfo.getPropsCount;
            }
            return 0;
        }
    }

    /// <summary>
    /// Gold earned buys claims in whole blocks. For example, gold 2500 with 1000 needed per block,
    /// 2 per block and 3 already claimed gives (2500/1000)*2 - 3 = 1. The result is 0 when the
    /// needed gold is 0 or the group is missing, which avoids a division by zero. It is not
    /// clamped, so it goes negative when claims exceed what the gold earns.
    /// </summary>
    public long RemainedGoldClaim
    {
        get
        {
            long remainedClaim = 0;
            if (GetTargetItemGold != 0)
            {
                remainedClaim = (_currentGold / GetTargetItemGold) * GetTargetItemGoldNumber - _goldClaimNumber;
            }
            return remainedClaim;
        }
    }

    /// <summary>
    /// The &amp;= against true leaves only the daily condition, so the result is true when the
    /// daily reward is unclaimed and the daily score reached, or when any gold claim remains. For
    /// example, unclaimed with 80 of 100 points but one gold claim left gives true.
    /// </summary>
    public bool HasFreeReward
    {
        get
        {
            bool hasReward = true;
            hasReward &= !_dailyIsClaim && !(_currentDailyScore < _getItemDailyScore);
            hasReward |= (RemainedGoldClaim > 0);
            return hasReward;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
        {
            return;
        }

        DatabaseTools.UpdateData(data, Params.START_TIME, ref _startTime);
        DatabaseTools.UpdateData(data, Params.END_TIME, ref _endTime);
        DatabaseTools.UpdateData(data, Params.GROUP_ID, ref _groupId);

        DatabaseTools.UpdateData(data, Params.SCORE, ref _score);
        DatabaseTools.UpdateData(data, Params.DICE_PLAY_TIMES, ref _dicePlayTimes);
        DatabaseTools.UpdateData(data, Params.REWARD_REFRESH_TIMES, ref _diceRewardRefreshTimes);
        DatabaseTools.UpdateData(data, Params.GET_ITEM_DAILY_SCORE, ref _getItemDailyScore);
        DatabaseTools.UpdateData(data, Params.GET_ITEM_DAILY_NUMBER, ref _getItemDailyNumber);
        DatabaseTools.UpdateData(data, Params.CURRENT_DAILY_SCORE, ref _currentDailyScore);
        DatabaseTools.UpdateData(data, Params.DAILY_IS_CLAIM, ref _dailyIsClaim);
        DatabaseTools.UpdateData(data, Params.CURRENT_GOLD, ref _currentGold);
        DatabaseTools.UpdateData(data, Params.GOLD_CLAIM_NUMBER, ref _goldClaimNumber);

        if (data.ContainsKey(Params.SCORE_REWARD))
        {
            // An empty or missing list leaves the earlier statuses in place. A status that is not
            // numeric parses to 0 and so counts as not yet taken.
            ArrayList statusList = data[Params.SCORE_REWARD] as ArrayList;
            if (statusList != null && statusList.Count > 0)
            {
                _scoreStatusDict.Clear();
                for (int i = 0; i < statusList.Count; i++)
                {
                    int status = 0;
                    int.TryParse(statusList[i].ToString(), out status);
                    _scoreStatusDict.Add(i, status);
                }
            }
        }
        if (data.ContainsKey(Params.REWARD_LIST))
        {
            ArrayList rewardList = data[Params.REWARD_LIST] as ArrayList;
            if (rewardList != null && rewardList.Count > 0)
            {
                _rewardsDict.Clear();
                for (int i = 0; i < rewardList.Count; i++)
                {
                    // An entry that is not a Hashtable becomes a RewardData with every field at
                    // zero.
                    _rewardsDict.Add(i, new RewardData(rewardList[i] as Hashtable));
                }
            }
        }
    }
}
