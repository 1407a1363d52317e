/*
 * Holds the exploration event's state as last decoded from a server Hashtable: the round schedule
 * from "config", the player's registration from "reg_info", and the collected score with the ids
 * of score rewards already claimed from "step_rewards". Decode may be called again with partial
 * payloads. Schedule and registration keep their old values when their section is absent, while
 * score and claimed ids are rebuilt on every call. GetCanClaimScoreRewardCount compares that score
 * and claimed list with the collect-reward table to count the rewards that are ready.
 */
using DB;
using System;
using System.Collections;
using System.Collections.Generic;

public class PitActivityData
{
    /// <summary>
    /// Keys of the "config" section; STEP_REWARDS is a top-level payload key, and TOTAL_SCORE and
    /// CLAIMED are read inside it.
    /// </summary>
    public class Params
    {
        public const string START_TIME = "start_time";
        public const string END_TIME = "end_time";
        public const string REG_START_TIME = "reg_start_time";
        public const string REG_END_TIME = "reg_end_time";
        public const string ROUND = "round";
        public const string DURATION = "duration";
        public const string INTERVAL = "interval";
        public const string STATUS = "status";
        public const string REOPEN_TIME = "reopen_time";
        public const string CTIME = "ctime";

        public const string STEP_REWARDS = "step_rewards";
        public const string TOTAL_SCORE = "total_score";
        public const string CLAIMED = "claimed";
    }

    /// <summary>
    /// The player's registration for a round, filled from the "reg_info" section.
    /// </summary>
    public class SignupData
    {
        public class Params
        {
            public const string REG_TIME = "reg_time";
            public const string START_TIME = "start_time";
            public const string END_TIME = "end_time";
            public const string ROUND = "round";
            public const string ENTERED = "entered";
        }

        private long _signupTime;
        private long _signupRound;
        private long _startTime;
        private long _endTime;
        private long _entered;

        public long SignupTime { get { return _signupTime; } }
        public long SignupRound { get { return _signupRound; } }
        public long StartTime { get { return _startTime; } }
        public long EndTime { get { return _endTime; } }
        /// <summary>
        /// The server sends a number here, and any nonzero value counts as entered.
        /// </summary>
        public bool Entered { get { return _entered != 0; } }

        /// <summary>
        /// A null section means there is no registration, so the signup time and round drop to
        /// zero; otherwise each field is read from its own key.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (data == null)
            {
                Clear();
                return;
            }
            DatabaseTools.UpdateData(data, Params.REG_TIME, ref _signupTime);
            DatabaseTools.UpdateData(data, Params.ROUND, ref _signupRound);
            DatabaseTools.UpdateData(data, Params.START_TIME, ref _startTime);
            DatabaseTools.UpdateData(data, Params.END_TIME, ref _endTime);
            DatabaseTools.UpdateData(data, Params.ENTERED, ref _entered);
        }

        public void Clear()
        {
            _signupTime = 0;
            _signupRound = 0;
        }
    }

    private long _startTime;
    private long _endTime;
    private long _regStartTime;
    private long _regEndTime;
    private long _round;
    private long _duration;
    private long _interval;
    private long _status;
    private long _reopenTime;
    private long _currentScore;

    private SignupData _curSignupData = new SignupData();
    private List<long> _allClaimedScoreReward = new List<long>();

    public long StartTime { get { return _startTime; } }
    public long EndTime { get { return _endTime; } }
    public long RegStartTime { get { return _regStartTime; } }
    public long RegEndTime { get { return _regEndTime; } }
    public long Round { get { return _round; } }
    public long Duration { get { return _duration; } }
    public long Interval { get { return _interval; } }
    /// <summary>
    /// Open only when the server status is exactly 1, so any other value, including 0 before the
    /// first decode, reads as closed.
    /// </summary>
    public bool IsActivityOpened { get { return _status == 1; } }
    /// <summary>
    /// True once any positive start time has been decoded, whatever the status flag says.
    /// </summary>
    public bool IsActivityShouldOpen { get { return _startTime > 0; } }
    public long ReopenTime { get { return _reopenTime; } }

    public SignupData CurSignupData { get { return _curSignupData; } }
    public long CurrentScore { get { return _currentScore; } }
    public List<long> AllClaimedScoreReward { get { return _allClaimedScoreReward; } }

    /// <summary>
    /// Counts collect rewards whose score requirement is met and whose internalId is not in the
    /// claimed list. Example: with a score of 500 and rewards needing 100, 300 and 800, where the
    /// 100 one is claimed, only the 300 one counts, giving 1. Each check scans the claimed list
    /// from the start.
    /// </summary>
    public int GetCanClaimScoreRewardCount()
    {
        int count = 0;
        foreach (var reward in ConfigManager.inst.DB_AbyssCollectReward.AllCollectRewardInfo)
            if (CurrentScore >= reward.NumReq && !AllClaimedScoreReward.Contains(reward.internalId))
                ++count;
        return count;
    }

    /// <summary>
    /// A null payload leaves all state as it was.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;

        // Schedule fields change only when the payload carries a "config" Hashtable, so a partial
        // update keeps the previous schedule.
        if (data.ContainsKey("config"))
        {
            Hashtable configData = data["config"] as Hashtable;
            if (configData != null)
            {
                DatabaseTools.UpdateData(configData, Params.START_TIME, ref _startTime);
                DatabaseTools.UpdateData(configData, Params.END_TIME, ref _endTime);
                DatabaseTools.UpdateData(configData, Params.REG_START_TIME, ref _regStartTime);
                DatabaseTools.UpdateData(configData, Params.REG_END_TIME, ref _regEndTime);
                DatabaseTools.UpdateData(configData, Params.ROUND, ref _round);
                DatabaseTools.UpdateData(configData, Params.DURATION, ref _duration);
                DatabaseTools.UpdateData(configData, Params.INTERVAL, ref _interval);
                DatabaseTools.UpdateData(configData, Params.STATUS, ref _status);
                DatabaseTools.UpdateData(configData, Params.REOPEN_TIME, ref _reopenTime);
            }
        }

        // The key must be present for the registration to change; a value that is not a Hashtable
        // arrives as null and clears it.
        if (data.ContainsKey("reg_info"))
        {
            _curSignupData.Decode(data["reg_info"] as Hashtable);
        }

        // Score and claimed ids are reset before reading, so a payload without "step_rewards"
        // reports a score of 0 and nothing claimed.
        _currentScore = 0;
        _allClaimedScoreReward.Clear();
        if (data.Contains(Params.STEP_REWARDS))
        {
            Hashtable rewardData = data[Params.STEP_REWARDS] as Hashtable;
            if (rewardData != null)
            {
                DatabaseTools.UpdateData(rewardData, Params.TOTAL_SCORE, ref _currentScore);
                if (rewardData.ContainsKey(Params.CLAIMED))
                {
                    ArrayList claimedList = rewardData[Params.CLAIMED] as ArrayList;
                    if (claimedList != null)
                    {
                        long internalId;
                        foreach (var item in claimedList)
                        {
                            // Entries are converted through their text form, so any boxed number
                            // type parses, and entries that fail to parse are skipped.
                            if (long.TryParse(item.ToString(), out internalId))
                                _allClaimedScoreReward.Add(internalId);
                        }
                    }
                }
            }
        }
    }
}
