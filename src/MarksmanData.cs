using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's lucky archer state as the server sends it ("casino:getLuckyInfo" and the other
/// casino:lucky* replies): whether the feature is unlocked, the arrow item, today's refreshes,
/// the rewards on the board and the step each was shot at, and whether the round is over.
/// Decode takes only the keys a reply has.
/// </summary>
public class MarksmanData
{
    public struct Params
    {
        public const string IS_OPEN = "is_open";
        public const string PROPS_ID = "props_id";
        public const string REFRESH_TIMES = "today_refresh";
        public const string REWARD_LIST = "reward_list";
        public const string OPENED_STEP = "opened_step";
        public const string FINISHED = "finished";
        public const string PROPS_VALID_TIME = "props_valid_time";
        public const string REWARD_ID = "reward_id";
        public const string REWARD_INDEX = "index";
    }

    /// <summary>
    /// How a reward is shown: on the board or among a group's rewards (PICK), or in the list of
    /// what the round won (RECORD).
    /// </summary>
    public enum RewardType
    {
        PICK,
        RECORD,
    }

    /// <summary>
    /// A reward on the board; RewardOpenedStep is the shot that won it, 0 while it is unopened.
    /// </summary>
    public class RewardData
    {
        public int RewardOpenedStep;
        /// <summary>
        /// The reward's row of the lucky archer rewards table (its id) and its place on the board.
        /// </summary>
        public long RewardId;
        public int RewardIndex;

        public RewardData()
        {
        }

        public RewardData(long rewardId, int rewardIndex, int rewardOpenedStep)
        {
            RewardId = rewardId;
            RewardIndex = rewardIndex;
            RewardOpenedStep = rewardOpenedStep;
        }

        public LuckyArcherRewardsInfo Info
        {
            get { return ConfigManager.inst.DB_LuckyArcherRewards.Get(RewardId.ToString()); }
        }

        public void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, Params.OPENED_STEP, ref RewardOpenedStep);
            DatabaseTools.UpdateData(data, Params.REWARD_ID, ref RewardId);
            DatabaseTools.UpdateData(data, Params.REWARD_INDEX, ref RewardIndex);
        }
    }

    private long _propsId;
    private long _propsValidTime;
    private long _rewardRefreshTimes;
    private bool _oncePlayFinished;
    private List<RewardData> _rewardDataList = new List<RewardData>();

    /// <summary>
    /// Set by the server, and by the client as soon as a payment unlocks the feature.
    /// </summary>
    public bool CanMarksmanOpen;

    public long PropsId { get { return _propsId; } }

    /// <summary>
    /// When the arrows run out of date, in server seconds.
    /// </summary>
    public long PropsValidTime { get { return _propsValidTime; } }

    public string PropsImagePath
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(_propsId);
            return item != null ? item.ImagePath : string.Empty;
        }
    }

    public long RewardRefreshTimes { get { return _rewardRefreshTimes; } }

    public bool OncePlayFinished { get { return _oncePlayFinished; } }

    public List<RewardData> RewardDataList { get { return _rewardDataList; } }

    /// <summary>
    /// Arrows in the player's inventory.
    /// </summary>
    public long PropsCount
    {
        get { return DBManager.inst.DB_Item.GetQuantity(_propsId); }
    }

    public string PropsName
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(_propsId);
            return item != null ? item.LocName : string.Empty;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, Params.IS_OPEN, ref CanMarksmanOpen);
        DatabaseTools.UpdateData(data, Params.PROPS_ID, ref _propsId);
        DatabaseTools.UpdateData(data, Params.PROPS_VALID_TIME, ref _propsValidTime);
        DatabaseTools.UpdateData(data, Params.REFRESH_TIMES, ref _rewardRefreshTimes);
        DatabaseTools.UpdateData(data, Params.FINISHED, ref _oncePlayFinished);

        ArrayList rewards;
        if (DatabaseTools.CheckAndParseOrgData(data[Params.REWARD_LIST], out rewards))
        {
            _rewardDataList.Clear();
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardData reward = new RewardData();
                reward.Decode(rewards[i] as Hashtable);
                _rewardDataList.Add(reward);
            }
        }
    }
}
