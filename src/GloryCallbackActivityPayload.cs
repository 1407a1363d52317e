/*
 * Keeps one shared client copy of the recall event and its player records, and makes every server
 * call for them. Initialize starts the CB:getActivityInfo fetch and subscribes to two server
 * pushes and to city data changes. The reply's my_info becomes either an online-player record
 * (type 0) or a returning-player record (type 1), never both. Claims and code activation then
 * refresh that record through DecodeCurrentUserData and raise OnActivityDataChanged. All timing
 * compares server timestamps in seconds with the event's start, end and day counts. The nested
 * rebate data keeps recharge tiers keyed by step, each with a claimed flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using Snapshot;
using UI;
using I2.Loc;
/// <summary>
/// Lazily created singleton. The nested data types read Activity and CallbackUser back through
/// Instance, so they see a value only after Init or DecodeUserData has filled it.
/// </summary>
public partial class GloryCallbackActivityPayload
{
    private static GloryCallbackActivityPayload _instance = null;

    //进行中的活动
    private GloryCallbackActivity _activity;
    //在线回流用户数据
    private GloryOnlineUserData _onlineUserData;
    //被召回的回归玩家数据
    private GloryCallbackUserData _callbackUserData;
    //回流玩家数据
    private CallbackRebateByRechargeData _rechargeData;
    //数据状态更新
    public Action OnActivityDataChanged;

    //活动是否关闭
    private bool _isClose;

    //待召回玩家列表
    private List<GloryNeedToCallbackUserData> _waittingForCallbackList;

    //移动状态接收列表
    private List<GloryCallbackUserFeedbackData> _feedbackData; 

    /// <summary>
    /// Raised only after a pushed rebate update has been decoded. Because it is declared as an
    /// event, outside code can subscribe but cannot raise or clear it.
    /// </summary>
    public event Action OnRebateRechargeDataChanged; 

    /// <summary>
    /// Reads the ArrayList stored under key and returns its entries parsed as long. It keeps
    /// first-seen order and drops duplicates and entries that do not parse. A missing key, a null
    /// value or a value that is not an ArrayList gives an empty list, not null. Example: items "3",
    /// "5", "3", "x" give [3, 5].
    /// </summary>
    public List<long> GetReward(Hashtable sources, string key)
    {
        List<long> rewards = new List<long>();
        if (sources.ContainsKey(key) && sources[key] != null)
        {
            ArrayList items = sources[key] as ArrayList;
            if (items != null)
            {
                int length = items.Count;
                for (int i = 0; i < length; i++)
                {
                    string rsp = items[i].ToString();
                    long reward = -1;
                    if (long.TryParse(rsp, out reward))
                    {
                        if (rewards.Contains(reward) == false)
                        {
                            rewards.Add(reward);
                        }
                    }
                }
            }
        }
        return rewards;
    }

    public string ReturnButtonIcon
    {
        get
        {
            if (_callbackUserData != null && _callbackUserData.HaveActived())
            {
                return "icon_glory_regression";
            }
            return "icon_glory_regression";
        }
    }

    /// <summary>
    /// Once the returning player is active, shows the countdown for the whole event; before that,
    /// only the recall-window countdown. Empty when no event is loaded.
    /// </summary>
    public string ReturnButtonLabel
    {
        get
        {
            if (Activity != null)
            {
                if (_callbackUserData != null && _callbackUserData.HaveActived())
                {
                    return Utils.FormatTime(Activity.RemainTime, true, false, true);
                }
                return Utils.FormatTime(Activity.CallbackRemainTime, true, false, true);
            }
            return string.Empty; ;
        }
    }

    /// <summary>
    /// Created on first access. Dispose keeps this same instance, so a later Initialize call reuses
    /// it.
    /// </summary>
    public static GloryCallbackActivityPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GloryCallbackActivityPayload();
            }
            return _instance;
        }
    }

    //关闭活动
    private void Close()
    {
        // While _isClose is set, IsRunning returns false; only Dispose clears the flag. Listeners
        // are notified so they can read IsRunning again.
        _isClose = true;
        if (OnActivityDataChanged != null)
        {
            OnActivityDataChanged();
        }
    }

    //被召回的回归玩家数据
    public GloryCallbackUserData CallbackUser
    {
        get
        {
            return _callbackUserData;
        }
    }

    /// <summary>
    /// Event record decoded from the CB:getActivityInfo reply. Times are server timestamps in
    /// seconds. The day counts are multiplied by Utils.ONE_DAY_SECONDS wherever a duration is
    /// needed.
    /// </summary>
    public class GloryCallbackActivity
    {
        //削耗失活账号值
        private long _callNumber;
        //召回时长
        private long _callDays;
        //回归时长
        private long _backDays;

        //开始时间
        private long _startTime;
        //结束时间
        private long _endTime;

        //0 - 玩家被召回类型，1 - 玩家回归类型 
        private long _type = -1;
        //推广码
        private string _code = string.Empty;

        //礼包永久开关
        private bool _callSwitch = true;

        //是否暂停
        private bool _paused;
        //每日礼包玩家可领取的截止时间
        private long _dailyRewardEndTime;

        public GloryCallbackActivity() { }

        /// <summary>
        /// Returns false only when org is null. Each field is written through ref by
        /// DatabaseTools.UpdateData.
        /// </summary>
        public bool Decode(Hashtable org)
        {
            if (org != null)
            {
                DatabaseTools.UpdateData(org, "start_time", ref _startTime);
                DatabaseTools.UpdateData(org, "end_time", ref _endTime);
                var result = -1L;
                DatabaseTools.UpdateData(org, "call_switch", ref result);
                _callSwitch = (result > 0L);

                // Resetting to -1 makes the paused read start from the same off value, not from
                // what call_switch produced. Both flags count as set only when the value is above
                // zero.
                result = -1L;
                DatabaseTools.UpdateData(org, "paused", ref result);
                _paused = (result > 0L);
                // type can also arrive as -1 or -2. CanOpen and OnDataChanged treat these as a
                // player below the stronghold level in call_back_player_sh_lvl_min or
                // return_player_sh_lvl_min respectively.
                DatabaseTools.UpdateData(org, "type", ref _type);
                DatabaseTools.UpdateData(org, "call_number", ref _callNumber);
                DatabaseTools.UpdateData(org, "call_days", ref _callDays);
                DatabaseTools.UpdateData(org, "back_days", ref _backDays);
                return true;
            }
            return false;
        }

        public bool Pasuse
        {
            get { return _paused; }
        }
        //召回时长
        public long CallDays
        {
            get { return _callDays; }
        }

        //回归时长
        public long BackDays
        {
            get
            {
                return _backDays;
            }
        }
        //消耗失活账号值
        public long CallNumber
        {
            get { return _callNumber; }
        }

        //0 - 玩家被召回类型，1 - 玩家回归类型 
        public long UserType
        {
            get { return _type; }
        }

        //活动剩余时间
        public long RemainTime
        {
            // For an active returning player (type 1), the end is back time plus BackDays, not
            // _endTime, and this branch has no floor at zero. Example: BackDays 7 and back time
            // two days ago leave five days. Every other case is _endTime minus now, floored at 0.
            get
            {
                if (UserType == 1L)
                {
                    var userData = GloryCallbackActivityPayload.Instance.CallbackUser;
                    if (userData != null && userData.HaveActived())
                    {
                        return (BackDays * Utils.ONE_DAY_SECONDS) + userData.BackTime - NetServerTime.inst.ServerTimestamp;
                    }
                }

                long result = _endTime - NetServerTime.inst.ServerTimestamp;
                if (result < 0)
                {
                    result = 0;
                }

                return result;
            }
        }
        //被召回的玩家，召回如果成功最终可能会没用时间成长期
        public long CallbackRemainTime
        {
            get
            {
                // The recall window is CallDays counted from the event start. Example: CallDays 3
                // with a start 10 hours ago leaves 3 days minus 10 hours, expressed in seconds.
                // The result is floored at 0.
                long callTotalSeconds = Utils.ONE_DAY_SECONDS * CallDays;
                long startCallbackSeconds = NetServerTime.inst.ServerTimestamp - _startTime;
                long callRemainTime = callTotalSeconds - startCallbackSeconds;
                if (callRemainTime < 0)
                {
                    callRemainTime = 0;
                }
                return callRemainTime;
            } 
        }

        //返回礼包按钮背景
        public string CallbackButtonIcon
        {
            get
            {
                if (_callNumber > 0)
                {
                    return "icon_glory_summon";
                }
                return "icon_glory_summon";

            }
        }

        /// <summary>
        /// Once an inactive account has been consumed (_callNumber above 0), counts down the whole
        /// event; otherwise only the recall window. This matches IsRunning, which keeps a type 0
        /// event alive after the window only when CallNumber is not 0.
        /// </summary>
        public string CallbackButtonLabel
        {
            get
            {
                if (_callNumber > 0)
                {
                    return Utils.FormatTime(RemainTime, true, false, true);
                }
                return Utils.FormatTime(CallbackRemainTime, true, false, true);
            }
        }

        /// <summary>
        /// Ends one day before _endTime, so the result is end minus now minus one day, floored at
        /// 0. In the event's last day it reads 0.
        /// </summary>
        public long DailyRewardRemainTime
        {
            get
            {
                var time = _endTime - NetServerTime.inst.ServerTimestamp;
                time -= Utils.ONE_DAY_SECONDS;
                if (time < 0)
                {
                    time = 0;
                }
                return time;
            }
        }

        //活动持续时间
        public long AcitityTime
        {
            get
            {
                return _endTime - _startTime;
            }
        }
        //是否可以成功召回
        public bool CanCall
        {
            get
            {
                return _callSwitch;
            }
        }
        /// <summary>
        /// The inverse of CanCall. When the call switch is off, HaveActived treats every returning
        /// player as active, even without a recalling uid.
        /// </summary>
        public bool CanSkipActiveState
        {
            get
            {
                return !_callSwitch;
            }
        }
        //for test
        public void FakeData()
        {
            // Puts now one day into a window whose end is 30 + 7 days after its start.
            _startTime = NetServerTime.inst.ServerTimestamp - Utils.ONE_DAY_SECONDS;
            _endTime = _startTime+Utils.ONE_DAY_SECONDS*(30+7);
        }

        public string CallbackPackageGroupId
        {
            get
            {
                return  "iap_package_event_return";
            }
        }
    }

    /// <summary>
    /// Record for a player still playing (type 0). It holds their code, the count of consumed
    /// inactive accounts, their personal activity and the ids already claimed from both reward
    /// tables.
    /// </summary>
    public class GloryOnlineUserData
    {
        //0 - 玩家被召回类型，1 - 玩家回归类型 
        private int _type;
        //累计被消耗失活账号数
        private long _callNumber;
        //领取过被消耗失活的条目
        private List<long> _claimCallbackRewards;
        //个人活跃度
        private long _activeValue;
        //已领取过的个人活跃度条目
        private List<long> _claimActiveRewards;
        //推广码
        private string _code = string.Empty;

        public GloryOnlineUserData() { }

        //for test
        public void FakeData()
        {
            _code = "DSSDDD";
            _activeValue = 100;
        }
        /// <summary>
        /// Searches both claimed lists. An id found in either counts as claimed, whichever config
        /// table it came from.
        /// </summary>
        public bool HasClaim(long internalId)
        {
            if (_claimCallbackRewards != null && _claimCallbackRewards.Contains(internalId))
            {
                return true;
            }
            if (_claimActiveRewards != null && _claimActiveRewards.Contains(internalId))
            {
                return true;
            }

            return false;
        }

        public string Code
        {
            get { return _code; }
        }

        public long ActiveValue
        {
            get
            {
                return _activeValue;
            }
        }

        public long CallNumber
        {
            get
            {
                return _callNumber;
            }
        }

        /// <summary>
        /// Accepts the data only when its type equals _type. _type is never assigned and stays 0,
        /// so a type 1 payload is rejected and DecodeUserData moves on to GloryCallbackUserData. A
        /// non-table or empty source returns false before any field changes.
        /// </summary>
        public bool Decode(object org)
        {
            Hashtable source = org as Hashtable;
            if (source == null || source.Count <= 0)
            {
                return false;
            }
            var orgType = -1L;
            DatabaseTools.UpdateData(source, "type", ref orgType);
            if (orgType != _type) return false;
            DatabaseTools.UpdateData(source, "code", ref _code);
            DatabaseTools.UpdateData(source, "call_number", ref _callNumber);
            // Both claimed lists are replaced by fresh lists on every successful decode, not
            // merged.
            _claimCallbackRewards = GloryCallbackActivityPayload.Instance.GetReward(source, "call_number_reward");
            DatabaseTools.UpdateData(source, "active_value", ref _activeValue);
            _claimActiveRewards = GloryCallbackActivityPayload.Instance.GetReward(source, "active_reward");
            return true;
        }

        /// <summary>
        /// True if any tier's Number threshold has been reached and that tier is not yet claimed.
        /// Example: CallNumber 4, tiers at 3 and 5, tier 3 unclaimed gives true. seconds is only a
        /// counter here.
        /// </summary>
        public bool NeedShowCallNumTip()
        {
            long seconds = 0;
            var configs = ConfigManager.inst.DB_CallbackNumberReward.GetTotalData();
            for (int i = 0; i < configs.Count; i++)
            {
                var info = configs[i];
                if (CallNumber >= info.Number && !HasClaim(info.internalId))
                {
                    seconds += 1;
                }
            }
            return seconds > 0;
        }

        /// <summary>
        /// Same check against the activity-score tiers, but always false while no event is loaded.
        /// </summary>
        public bool NeedShowGiftTip()
        {
            if (Instance.Activity == null)
            {
                return false;
            }
            long seconds = 0;
            var configs = ConfigManager.inst.DB_CallbackActiveReward.GetTotalData();
            for (int i = 0; i < configs.Count; i++)
            {
                var info = configs[i];
                if (ActiveValue >= info.ActiveScore && !HasClaim(info.internalId))
                {
                    seconds += 1;
                }
            }
            return seconds > 0;
        }
    }

    /// <summary>
    /// Record for a returning player (type 1). It holds who recalled them, when they came back,
    /// their cumulative login days and the ids of login rewards they have claimed.
    /// </summary>
    public class GloryCallbackUserData
    {
        //0 - 玩家被召回类型，1 - 玩家回归类型 
        private int _type = 1;
        //本人被召回的（1级召回者）
        private long _callUid;

        //用户累计登陆天数
        private long _cumulativeLogins;
        //已领取过的累计登陆写入条目
        private List<long> _claimLoginRewards;

        //回归时间
        private long _backTime;

        /// <summary>
        /// -1 until decoded. HaveClaimedLordTitle reads any value above zero as claimed.
        /// </summary>
        private long _cliamLordTitle = -1;

        public GloryCallbackUserData() { }

        public long BackTime
        {
            get
            {
                return _backTime;
            }
        }

        public long LoginDays
        {
            get
            {
                return _cumulativeLogins;
            }
        }

        /// <summary>
        /// Accepts only data whose type is 1, the default of _type. Empty or non-table input
        /// returns false before any field changes.
        /// </summary>
        public bool Decode(object org)
        {
            Hashtable source = org as Hashtable;
            if (source == null || source.Count <= 0)
            {
                return false;
            }
            var orgType = -1L;
            DatabaseTools.UpdateData(source, "type", ref orgType);
            if (orgType != _type) return false;
            DatabaseTools.UpdateData(source, "call_uid", ref _callUid);

            DatabaseTools.UpdateData(source, "claim_lord_title", ref _cliamLordTitle);
            DatabaseTools.UpdateData(source, "back_time", ref _backTime);
            DatabaseTools.UpdateData(source, "cumulative_login", ref _cumulativeLogins);
            _claimLoginRewards = GloryCallbackActivityPayload.Instance.GetReward(source, "cumulative_login_reward");
            return true;
        }

        /// <summary>
        /// The reward for day N unlocks once cumulative logins reach N: day 3 with 3 logins is
        /// claimable, with 2 it is not. Whether it was already claimed is checked separately.
        /// </summary>
        public bool CanClaimLoginReward(ReturnLoginRewardInfo rewardInfo)
        {
            return rewardInfo.day <= _cumulativeLogins;
        }

        public bool HaveClaimedLoginReward(ReturnLoginRewardInfo rewardInfo)
        {
            return _claimLoginRewards != null && _claimLoginRewards.Contains(rewardInfo.internalId);
        }

        /// <summary>
        /// Reads the shared daily-activity points. While an event is loaded and this player is not
        /// active, it reports 0, so score rewards stay locked until activation. With no event
        /// loaded, the raw points are returned.
        /// </summary>
        public long Score
        {
            get
            {
                long score = DBManager.inst.DB_DailyActives.CurrentPoint;
                GloryCallbackActivity activity = GloryCallbackActivityPayload.Instance.Activity;
                if (activity != null && !HaveActived())
                    score = 0;
                return score;
            }
        }

        public bool CanClaimScoreReward(ReturnDailyActiveRewardInfo rewardInfo)
        {
            return Score >= rewardInfo.score;
        }

        /// <summary>
        /// The claimed state lives in the daily-actives data, not in this record, so Decode does
        /// not refresh it.
        /// </summary>
        public bool HaveClaimedScoreReward(ReturnDailyActiveRewardInfo rewardInfo)
        {
            return DBManager.inst.DB_DailyActives.IsCBHadOpen(rewardInfo.internalId);
        }

        public bool CanClaimLordTitle()
        {
            return HaveActived();
        }

        public bool HaveClaimedLordTitle()
        {
            return _cliamLordTitle > 0;
        }

        /// <summary>
        /// Active means either a recalling uid above zero is recorded or the event's call switch is
        /// off. Example: call_switch 0 makes a player with call_uid 0 active.
        /// </summary>
        public bool HaveActived()
        {
            GloryCallbackActivity activity = GloryCallbackActivityPayload.Instance.Activity;
            if (activity != null && activity.CanSkipActiveState)
            {
                return true;
            }
            return _callUid > 0;
        }

        public bool NeedShowLordTitleTip()
        {
            return CanClaimLordTitle() && !HaveClaimedLordTitle();
        }

        /// <summary>
        /// Nothing shows without an event or before activation. Login rewards are scanned first,
        /// then score rewards. The scan returns true at the first reward that is unclaimed and
        /// reachable.
        /// </summary>
        public bool NeedShowGiftTip()
        {
            if (Instance.Activity == null)
            {
                return false;
            }

            if (!HaveActived())
            {
                return false;
            }

            var configDatas = ConfigManager.inst.DB_ReturnLoginRewards.GetAllData();
            var length = configDatas.Count;
            for (int i = 0; i < length; i++)
            {
                var config = configDatas[i];
                var hasClaimed = HaveClaimedLoginReward(config);
                if (!hasClaimed && CanClaimLoginReward(config))
                {
                    return true;
                }
            }

            var configScoreDatas = ConfigManager.inst.DB_ReturnDailyActiveRewards.GetAllData();
            var count = configScoreDatas.Count;
            for (int i = 0; i < count; i++)
            {
                var config = configScoreDatas[i];
                var hasClaimed = false;
                hasClaimed = HaveClaimedScoreReward(config);
                if (!hasClaimed && CanClaimScoreReward(config))
                {
                    return true;
                }
            }

            return false;
        }

    }


    /// <summary>
    /// Profile fields shared by other players' list entries. Subclasses run base.Decode first and
    /// read their own keys only when it succeeds.
    /// </summary>
    public class GloryUserBaseData
    {
        //玩家刚数据
        //uid
        private long _uid;
        //玩家名称
        private string _name = string.Empty;
        //玩家图标
        private string _icon = string.Empty;
        //头像图片
        private long _portrait;
        //领主称号
        private long _lordTitle;
        //联盟简称
        private string _tag = string.Empty;
        //联盟全称
        private string _allianceName = string.Empty;

        public GloryUserBaseData() { }

        //头像图片
        public long Portrait
        {
            get
            {
                return _portrait;
            }
        }

        //头像图片地址
        public string PortraitPath
        {
            get
            {
                // Resource path formed by appending the numeric portrait id to a fixed prefix.
                return "Texture/Hero/player_portrait_" + _portrait;
            }
        }

        //玩家名称
        public string Name
        {
            get
            {
                return _name;
            }
        }

        //全称
        public string FullName
        {
            // Prefixes the alliance tag in square brackets when one is set: tag T with name N
            // gives [T]N, and no tag gives N.
            get
            {
                string str = string.Empty;
                if (!string.IsNullOrEmpty(_tag))
                {
                    str = "[" + _tag + "]";
                }
                str += _name;
                return str;
            }
        }

        //领主称号
        public long LordTitle
        {
            get
            {
                return _lordTitle;
            }
        }

        //玩家图标
        public string Icon
        {
            get
            {
                return _icon;
            }
        }

        //uid
        public long Uid
        {
            get
            {
                return _uid;
            }
        }

        public virtual bool Decode(object org)
        {
            Hashtable source = org as Hashtable;
            if (source == null || source.Count <= 0)
            {
                return false;
            }
            DatabaseTools.UpdateData(source, "uid", ref _uid);
            DatabaseTools.UpdateData(source, "name", ref _name);
            DatabaseTools.UpdateData(source, "icon", ref _icon);
            DatabaseTools.UpdateData(source, "portrait", ref _portrait);
            DatabaseTools.UpdateData(source, "lord_title", ref _lordTitle);
            DatabaseTools.UpdateData(source, "tag", ref _tag);
            DatabaseTools.UpdateData(source, "alliance_name", ref _allianceName);
            return true;
        }
    }

    /// <summary>
    /// Entry in the list of players who can be recalled, with the name and alliance tag of whoever
    /// is already recalling them.
    /// </summary>
    public class GloryNeedToCallbackUserData : GloryUserBaseData
    {
        //最后一次登陆的时间
        private long _lastLoginTime;
        private string _underCallUserName = string.Empty;
        private string _underCallAllianceTag = string.Empty;


        public GloryNeedToCallbackUserData() { }


        //最后当前登陆时间
        public long LoginTime
        {
            get
            {
                return _lastLoginTime;
            }
        }

        /// <summary>
        /// Returns an empty string whenever the recaller's alliance tag is empty, even if a
        /// recaller name is present. Otherwise it returns [tag]name.
        /// </summary>
        public string UnderCallUserName
        {
            get
            {
                if (string.IsNullOrEmpty(_underCallAllianceTag))
                {
                    return string.Empty;
                }

                string str = string.Empty;
                if (!string.IsNullOrEmpty(_underCallAllianceTag))
                {
                    str = "[" + _underCallAllianceTag + "]";
                }
                str += _underCallUserName;

                return str;
            }
        }
        /// <summary>
        /// Reads the extra keys from the same table only after the base has confirmed it is a
        /// non-empty Hashtable.
        /// </summary>
        public override bool Decode(object org)
        {
            if (base.Decode(org))
            {
                DatabaseTools.UpdateData(org as Hashtable, "last_login_time", ref _lastLoginTime);
                DatabaseTools.UpdateData(org as Hashtable, "call_name", ref _underCallUserName);
                DatabaseTools.UpdateData(org as Hashtable, "call_alliance_tag", ref _underCallAllianceTag);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Activity figures for one player recalled by this user, as listed by
    /// CB:getCallUserActiveList.
    /// </summary>
    public class GloryCallbackUserFeedbackData : GloryUserBaseData
    {
        //活跃度
        private long _activeValue;
        //活跃度时间
        private long _activeTime;
        //活跃度总数
        private long _activeTotalValue;

        public GloryCallbackUserFeedbackData() { }

        //活跃度
        public long ActiveValue
        {
            get
            {
                return _activeValue;
            }
        }

        //活跃度
        public long ActiveTotalValue
        {
            get
            {
                return _activeTotalValue;
            }
        }
        public override bool Decode(object org)
        {
            if (base.Decode(org))
            {
                DatabaseTools.UpdateData(org as Hashtable, "active_value", ref _activeValue);
                DatabaseTools.UpdateData(org as Hashtable, "active_time", ref _activeTime);
                DatabaseTools.UpdateData(org as Hashtable, "active_total_value", ref _activeTotalValue);
                return true;
            }
            return false;
        }
    }

    //挂载活动
    public void Initialize()
    {
        Init();

        MessageHub.inst.GetPortByAction("call_back_payment_return").AddEvent(OnPushRebateSuccess);
        MessageHub.inst.GetPortByAction("close_call_back_activity").AddEvent(OnPushCloseActivity);


        DBManager.inst.DB_City.onDataChanged += OnDataChanged;
    }

    /// <summary>
    /// Acts only while the event runs but CanOpen(false) still refuses it, which happens for type
    /// -1 or -2. When the stronghold level reaches the matching minimum from game config, Init
    /// refetches the event record, whose type may then differ. Example: minimum 10 and a stronghold
    /// that has just reached 10 trigger a refetch.
    /// </summary>
    private void OnDataChanged(long id)
    {
        if (IsRunning() && !CanOpen(false))
        {
            bool shouldUpdate = false;
            if (_activity.UserType == -1)
            {
                GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("call_back_player_sh_lvl_min");
                if (info != null)
                {
                    if (info.ValueInt<= PlayerData.inst.CityData.mStronghold.mLevel)
                    {
                        shouldUpdate = true;
                    }
                }
            }

            if (_activity.UserType == -2)
            {
                GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("return_player_sh_lvl_min");
                if (info != null)
                {
                    if (info.ValueInt <= PlayerData.inst.CityData.mStronghold.mLevel)
                    {
                        shouldUpdate = true;
                    }
                }
            }

            if (shouldUpdate)
            {
                Init();
            }
        }
    }

    /// <summary>
    /// Removes what Initialize added, clears the close flag and drops every OnActivityDataChanged
    /// listener. The loaded event, the user records and any OnRebateRechargeDataChanged subscribers
    /// stay.
    /// </summary>
    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("call_back_payment_return").RemoveEvent(OnPushRebateSuccess);
        MessageHub.inst.GetPortByAction("close_call_back_activity").RemoveEvent(OnPushCloseActivity);

        DBManager.inst.DB_City.onDataChanged -= OnDataChanged;
        _isClose = false;
        OnActivityDataChanged = null;
    }

    //在线回归玩家数据
    public GloryOnlineUserData OnlineUser
    {
        get
        {
            return _onlineUserData;
        }
    }

    //活动
    public GloryCallbackActivity Activity
    {
        get { return _activity; }
    }

    public bool CanCallback()
    {
        if (_activity != null)
        {
            return _activity.CanCall;
        }
        return false;
    }

    //活动是否可以使用
    public bool IsRunning()
    {
        if (_isClose)
        {
            return false;
        }
        if (_activity != null)
        {
            if (_activity.Pasuse)
            {
                return false;
            }
            //召回活动可以中断
            if (_activity.UserType == 0L)
            {
                if (!_activity.CanCall)
                {
                    return false;
                }
                var cbRemainTime = _activity.CallbackRemainTime;
                if (cbRemainTime <= 0 && _activity.CallNumber == 0)
                {
                    return false;
                }
            }
            //被召回玩家
            else if (_activity.UserType == 1L)
            {
                var cbRemainTime = _activity.CallbackRemainTime;
                // With no returning-player record loaded this check passes, and remaining time
                // alone decides.
                if (cbRemainTime <= 0 && _callbackUserData != null && !_callbackUserData.HaveActived())
                {
                    //结果未定，且活动没了
                    return false;
                }
            }
            else
            {
                var cbRemainTime = _activity.CallbackRemainTime;
                if (cbRemainTime <= 0)
                {
                    return false;
                }
            }

            // For an active type 1 player, RemainTime counts from the back time, so the event can
            // outlast _endTime for that player.
            return _activity.RemainTime > 0;
        }
        return false;
    }

    /// <summary>
    /// True only for a running event whose type is 0 or above. For type -1 or -2 it returns false.
    /// When needToast is set and the matching level config exists, it first shows a toast with the
    /// required stronghold level.
    /// </summary>
    public bool CanOpen(bool needToast = true)
    {
        if (IsRunning())
        {
            if (_activity != null)
            {
                if (_activity.UserType > -1L)
                {
                    return true;
                }

                if (_activity.UserType == -1L)
                {
                    GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("call_back_player_sh_lvl_min");
                    if (info != null)
                    {
                        if (needToast)
                        {
                            string str = Utils.XLAT("toast_join_event_stronghold_low", 0, info.ValueInt);
                            UIManager.inst.toast.Show(str, null, 3f, false);
                        }
                    }
                }
                if (_activity.UserType == -2L)
                {
                    GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("return_player_sh_lvl_min");
                    if (info != null)
                    {
                        if (needToast)
                        {
                            string str = Utils.XLAT("toast_join_event_stronghold_low", 0, info.ValueInt);
                            UIManager.inst.toast.Show(str, null, 3f, false);
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// While the event runs, type 1 and type -2 count as the returning side.
    /// </summary>
    public bool IsCallbackUser()
    {
        if (IsRunning())
        {
            if ((Activity != null && Activity.UserType == 1L) ||
                (Activity.UserType == -2L))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs all three: a loaded event, a returning-player record, and that player being active.
    /// </summary>
    public bool CanClaimReturnRewards
    {
        get
        {
            GloryCallbackActivity activity = Instance.Activity;
            if (activity == null)
            {
                return false;
            }

            GloryCallbackUserData userData = Instance.CallbackUser;
            if (userData == null)
            {
                return false;
            }

            if(!userData.HaveActived())
            {
                return false;
            }

            return true;
        }
    }

    //刷新活动数据
    private void Init()
    {
        // Clearing first means Activity is null and IsRunning is false until the reply arrives.
        // After a failed request, _activity stays null and no listener is called.
        _activity = null;
        RequestManager.inst.SendLoader("CB:getActivityInfo", null, (bool ret, object data) =>
        {
            if (ret)
            {
                _activity = new GloryCallbackActivity();
                if (!_activity.Decode(data as Hashtable))
                {
                    _activity = null;
                }

                Hashtable source = data as Hashtable;
                if (source != null && source.Contains("my_info"))
                {
                    // Decoded without a callback. DecodeUserData raises OnActivityDataChanged
                    // itself on success, so one reply can notify listeners twice.
                    DecodeUserData(source["my_info"], null);
                }
                // Must run after DecodeUserData, because IsRunning for type 1 reads
                // _callbackUserData. Rebate data is only fetched for a running type 1 event.
                if (Activity != null && Activity.UserType == 1L)
                {
                    if (IsRunning())
                    {
                        RequestGetPaymentReturnData(null);
                    }
                }

                if (OnActivityDataChanged != null && _activity != null)
                    OnActivityDataChanged();
            }
        }, true, false);
    }

    /// <summary>
    /// Refetches only the user record. If the request fails, both records stay as they were and
    /// callback is not called. callback also does not run when neither record type accepts the
    /// data.
    /// </summary>
    public void FetchUserData(Action callback)
    {
        RequestManager.inst.SendLoader("CB:getMyInfo", null, (bool ret, object data) =>
        {
            if(ret)
            {
                _onlineUserData = null;
                _callbackUserData = null;
                DecodeUserData(data, callback);
            }
        }, true, false);
    }

    /// <summary>
    /// Tries the online-player form (type 0) first, then the returning-player form (type 1). At
    /// most one record survives, and none if both reject the data. callback and then
    /// OnActivityDataChanged run only after a successful decode.
    /// </summary>
    private void DecodeUserData(object data, Action callback=null)
    {
        _callbackUserData = null;
        _onlineUserData = new GloryOnlineUserData();
        if (_onlineUserData.Decode(data))
        {
            if(callback != null)
            {
                callback();
            }

            if (OnActivityDataChanged != null)
            {
                OnActivityDataChanged();
            }

            return;
        }

        _onlineUserData = null;
            //被召回的玩家
        _callbackUserData = new GloryCallbackUserData();
        if (_callbackUserData.Decode(data))
        {
            if (callback != null)
            {
                callback();
            }
            if (OnActivityDataChanged != null)
            {
                OnActivityDataChanged();
            }
            return;
        }
        _callbackUserData = null;
    }

    //待召回玩家列表
    public List<GloryNeedToCallbackUserData> WaittingForCallbackList
    {
        get
        {
            return _waittingForCallbackList;
        }
    }


    public void FetchNeedToCallbackUserList(Action handler)
    {
        // The list is replaced before the request is sent, so until the reply arrives readers see
        // an empty list instead of old entries.
        _waittingForCallbackList = new List<GloryNeedToCallbackUserData>();
        RequestManager.inst.SendRequest("CB:getBackUser", null, (bool ret, object result) =>
        {
            if (ret)
            {
                ArrayList response = result as ArrayList;
                if (response != null)
                {
                    if (response.Count > 0)
                    {
                        for (int i = 0; i < response.Count; i++)
                        {
                            GloryNeedToCallbackUserData data = new GloryNeedToCallbackUserData();
                            // Entries that fail to decode are skipped. handler runs after the
                            // reply whether or not the request succeeded.
                            if (data.Decode(response[i]))
                            {
                                _waittingForCallbackList.Add(data);
                            }
                        }
                    }
                }
            }
            if (handler != null)
            {
                handler();
            }
        }, true);
    }

    /// <summary>
    /// Refreshes whichever record is already held, and never switches between the two kinds. With
    /// neither held, the reply is dropped. Listeners are notified even when Decode rejects the
    /// data.
    /// </summary>
    private void DecodeCurrentUserData(object source)
    {
        if (_onlineUserData != null)
        {
            _onlineUserData.Decode(source);
            if (OnActivityDataChanged != null)
            {
                OnActivityDataChanged();
            }
        }
        else if (_callbackUserData != null)
        {
            _callbackUserData.Decode(source);
            if (OnActivityDataChanged != null)
            {
                OnActivityDataChanged();
            }
        }
    }

    //领取被消耗失活账号数对应的任务奖励
    public void ClaimCallbackUserNumberRewards(long callNumber, Action handler)
    {
        // Sends the tier's threshold as call_number and decodes the reply as the updated user
        // record. handler runs after the reply, on success or failure.
        RequestManager.inst.SendRequest("CB:claimCallNumberReward", Utils.Hash("call_number", callNumber),
            (bool ret, object data) =>
        {
            if (ret)
            {
                DecodeCurrentUserData(data);
            }
            if (handler != null)
            {
                handler();
            }
        }, true);
    }

    public void ActiveCallballCode(string code, Action handler)
    {
        // Submits a recall code. On success the reply is decoded before the toast. A returning
        // player's HaveActived becomes true once the decoded call_uid is above zero.
        RequestManager.inst.SendRequest("CB:active", Utils.Hash("code", code),
            (bool ret, object data) =>
            {
                if (ret)
                {
                    DecodeCurrentUserData(data);
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_event_return_activate_success", true), null, 3f, true);
                }
                if (handler != null)
                {
                    handler();
                }
            }, true);
    }

    //领取被召回玩家的称号奖励
    public void ClaimCallballUserLordTitle(Action handler)
    {
        // After a successful claim, the claim_lord_title value in the reply decides
        // HaveClaimedLordTitle.
        RequestManager.inst.SendRequest("CB:claimLordTitle", null,
            (bool ret, object data) =>
            {
                if (ret)
                {
                    DecodeCurrentUserData(data);
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_claim_success_title", true), null, 3f, true);
                }
                if (handler != null)
                {
                    handler();
                }
            }, true);
    }

    //领取被召回玩家的连续登陆奖励
    public void ClaimCallballUserLoginReward(long rewardInternalId, Action handler)
    {
        // The login reward's internal id goes under reward_id, and the reply refreshes the held
        // record.
        RequestManager.inst.SendRequest("CB:claimCumulativeLoginReward", new Hashtable
        {
            {"reward_id",rewardInternalId}
        }, (bool ret, object data) =>
        {
            if (ret)
            {
                DecodeCurrentUserData(data);
            }
            if (handler != null)
            {
                handler();
            }
        }, true);
    }

    //被召回玩家在指定时间内的活跃度数据
    public List<GloryCallbackUserFeedbackData> FeedbackData
    {
        get
        {
            return _feedbackData;
        }
    }

    //推送动作的数据格式
    public class BIStep
    {
        /// <summary>
        /// The default key is kept only if a step is built elsewhere, because PushBi always sets
        /// its own key.
        /// </summary>
        public string key = "loading_step";
        public string value;
    }

    //推送动作的数据格式
    public class BIDataFormat
    {
        /// <summary>
        /// Filled in order from PushBi's argument pairs. Slots with no pair stay null.
        /// </summary>
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }

    /// <summary>
    /// Takes up to three key/value pairs as alternating arguments: ("a", 1, "b", 2) fills d_c1 and
    /// d_c2 and leaves d_c3 null. An odd count logs a warning and sends nothing. No arguments sends
    /// an empty format, and pairs after the third are ignored. Keys and values are sent as their
    /// ToString text.
    /// </summary>
    public void PushBi(string eventName, params object[] data)
    {
        if (data.Length > 0 && data.Length % 2 != 0)
        {
            D.warn("Push Bi data format is error !");
            return;
        }

        var formatData = new BIDataFormat();
        if (data.Length > 1)
        {
            var step = new BIStep();
            step.key = data[0].ToString();
            step.value = data[1].ToString();
            formatData.d_c1 = step;
        }

        if (data.Length > 3)
        {
            var step = new BIStep();
            step.key = data[2].ToString();
            step.value = data[3].ToString();
            formatData.d_c2 = step;
        }

        if (data.Length > 5)
        {
            var step = new BIStep();
            step.key = data[4].ToString();
            step.value = data[5].ToString();
            formatData.d_c3 = step;
        }

        var info = Utils.Object2Json(formatData);
        NetWorkDetector.Instance.PushBI(eventName, info);
    }

    //拉取被召回玩家在指定时间内的活跃度数据
    public void FecthCallbackUserFeedbackActiveList(Action handler, bool isForce=false)
    {
        // Returns at once with the cached list unless isForce is set or the list is empty. handler
        // runs in both paths.
        if(!isForce && _feedbackData != null && _feedbackData.Count > 0)
        {
            if (handler != null)
            {
                handler();
            }
            return;
        }
        // A fresh empty list replaces the old one before the request, so a forced refresh discards
        // previous entries even if the request then fails.
        _feedbackData = new List<GloryCallbackUserFeedbackData>();
        RequestManager.inst.SendRequest("CB:getCallUserActiveList", null, (bool ret, object result) =>
        {
            if (ret)
            {
                ArrayList response = result as ArrayList;
                if (response != null)
                {
                    if (response.Count > 0)
                    {
                        for (int i = 0; i < response.Count; i++)
                        {
                            GloryCallbackUserFeedbackData data = new GloryCallbackUserFeedbackData();
                            if (data.Decode(response[i]))
                            {
                                _feedbackData.Add(data);
                            }
                        }
                    }
                }
            }
            if (handler != null)
            {
                handler();
            }
        }, true);
    }

    //领取被召回玩家在指定时间内的活跃度数据对应奖励
    public void ClaimCallbackUserFeedbackActiveReward(long rewardInternalId, Action handler)
    {
        // The reward id is sent under step_value. The reply refreshes whichever user record is
        // held.
        RequestManager.inst.SendRequest("CB:claimCallActiveReward", Utils.Hash("step_value", rewardInternalId),
           (bool ret, object data) =>
           {
               if (ret)
               {
                   DecodeCurrentUserData(data);
               }
               if (handler != null)
               {
                   handler();
               }
           }, true);

    }

    //领取回归玩家任务列表奖励
    public void ClaimActiveReward(long rewardInternalId, Action handler)
    {
        // The reward id is sent under chest_id. handler runs whether or not the claim succeeded.
        RequestManager.inst.SendRequest("CB:claimActiveReward", Utils.Hash("chest_id", rewardInternalId),
           (bool ret, object data) =>
           {
               if (ret)
               {
                   DecodeCurrentUserData(data);
               }
               if (handler != null)
               {
                   handler();
               }
           }, true);
    }

    //返利数据
    public CallbackRebateByRechargeData RechargeCallbackData
    {
        get
        {
            // Created on first read, so callers never get null. Both the fetch and the push decode
            // into this single instance.
            if (_rechargeData == null)
            {
                _rechargeData = new CallbackRebateByRechargeData();
            }
            return _rechargeData;
        }
    }


    /// <summary>
    /// Decodes into the shared rebate data on success, then passes the raw result to callback in
    /// every case. Unlike the push handler, it does not raise OnRebateRechargeDataChanged.
    /// </summary>
    public void RequestGetPaymentReturnData(Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction("CB:getPaymentReturnInfo").SendLoader(null, (bool ret, object data) =>
        {
            if (ret)
            {
                RechargeCallbackData.Decode(data as Hashtable);
            }
            if (callback != null)
            {
                callback(ret, data);
            }
        }, false, false);
    }

    //活动关闭推送
    private void OnPushCloseActivity(object result)
    {
        Close();
    }

    //返利数据推送
    private void OnPushRebateSuccess(object result)
    {
        // A push is decoded the same way as a fetch reply. Decode first resets the total and all
        // claim flags, so the claim flags afterwards reflect only the steps this push lists.
        RechargeCallbackData.Decode(result as Hashtable);
        if (OnRebateRechargeDataChanged != null)
        {
            OnRebateRechargeDataChanged();
        }
    }

    /// <summary>
    /// Recharge rebate tiers. Each step has a recharge target and a list of items. A tier is
    /// collectable once the total payment reaches its target and it is not marked claimed.
    /// </summary>
    public class CallbackRebateByRechargeData
    {
        /// <summary>
        /// 活动开始时间
        /// </summary>
        private long startTime;
        /// <summary>
        /// 活动结束时间
        /// </summary>
        private long endTime;
        /// <summary>
        /// 活动持续天数
        /// </summary>
        private long callDays;
        /// <summary>
        /// 玩家累计充值金额 
        /// </summary>
        private long rechargedAmount;
        /// <summary>
        /// 充值返利数据
        /// </summary>
        private List<RebateByRechargeRewards> rebateRewardsList = new List<RebateByRechargeRewards>();

        public long StartTime { get { return startTime; } }

        public long EndTime { get { return endTime; } }

        /// <summary>
        /// Start plus callDays whole days, independent of endTime. Example: start S with callDays 7
        /// closes at S + 604800.
        /// </summary>
        public long CloseTime
        {
            get
            {
                return startTime + callDays * Utils.ONE_DAY_SECONDS;
            }
        }

        public long RechargedAmount { get { return rechargedAmount; } }

        /// <summary>
        /// Inclusive at both ends and measured against CloseTime. CanShowRebateHUD uses endTime
        /// with an exclusive end.
        /// </summary>
        public bool IsStart() { return NetServerTime.inst.ServerTimestamp >= startTime && NetServerTime.inst.ServerTimestamp <= CloseTime; }

        public List<RebateByRechargeRewards> RebateRewardsList
        {
            get
            {
                // Sorts the stored list in place by ascending step on every read, and returns the
                // same list, not a copy.
                rebateRewardsList.Sort(SortByStep);
                return rebateRewardsList;
            }
        }

       

        /// <summary>
        /// Keeps at most one tier per step. A tier with the same step is removed before the new one
        /// is appended, so the list is in arrival order until it is next read through
        /// RebateRewardsList.
        /// </summary>
        private void AddRebateReward(RebateByRechargeRewards rrr)
        {
            //查找是否存在有相同step的对象
            RebateByRechargeRewards reb = rebateRewardsList.Find(x => x.Step == rrr.Step);
            if (reb != null)
            {
                //如果存在删除对象
                rebateRewardsList.Remove(reb);
            }
            //添加新的返利对象
            rebateRewardsList.Add(rrr);
        }

        /// <summary>
        /// 可领取的数量
        /// </summary>
        public int CanCollectTotalCount
        {
            get
            {
                // Example: rechargedAmount 500 with tiers at 300 (unclaimed), 500 (claimed) and
                // 1000 counts 1.
                int count = 0;
                for (int i = 0; i < rebateRewardsList.Count; i++)
                {
                    var item = rebateRewardsList[i];
                    if (rechargedAmount >= item.TargetRechargeAmount && item.Rebated == false)
                    {
                        //可领取的条件
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// 是否满足隐藏的条件
        /// </summary>
        public bool CanShowRebateHUD
        {
            get
            {
                //当前时间大于等于活动开始时间 && 小于活动结束时间
                return NetServerTime.inst.ServerTimestamp >= startTime && NetServerTime.inst.ServerTimestamp < endTime;
            }
        }

        /// <summary>
        /// Resets the total and claim flags, then rebuilds tiers from payment_return_info and
        /// applies the player's total and claimed steps from user_payment_return_info. Tiers are
        /// replaced one step at a time, not cleared. A step missing from new data keeps its old
        /// target and items, with its claim flag cleared.
        /// </summary>
        public void Decode(Hashtable data)
        {
            Hashtable rewards = new Hashtable();
            Hashtable user = new Hashtable();
            Hashtable paymentReturnInfo = new Hashtable();
            ArrayList gainRewardsArr = new ArrayList();
            // When data is null, or neither ret nor user_payment_return_info is present, endTime
            // becomes -1. CanShowRebateHUD then reads false unless payment_return_info supplies an
            // end_time below.
            if (data == null || data["ret"] == null && data["user_payment_return_info"] == null)
            {
                endTime = -1;
            }

            ResetRewardsData();

            if (data != null && data.ContainsKey("payment_return_info"))
            {
                DatabaseTools.CheckAndParseOrgData(data["payment_return_info"], out paymentReturnInfo);
                if (paymentReturnInfo != null)
                {
                    DatabaseTools.UpdateData(paymentReturnInfo, "start_time", ref startTime);
                    DatabaseTools.UpdateData(paymentReturnInfo, "end_time", ref endTime);
                    DatabaseTools.UpdateData(paymentReturnInfo, "call_days", ref callDays);
                    DatabaseTools.CheckAndParseOrgData(paymentReturnInfo["rewards"], out rewards);
                    if (rewards != null && rewards.Count > 0)
                    {
                        Hashtable stepRewardInfo = new Hashtable();
                        ArrayList reward = new ArrayList();
                        long TargetRechargeAmount = 0;
                        int step = 0;
                        long rewardItemCount = 0;
                        long needSpecialEffect = 0;
                        string rewardItemId = string.Empty;

                        foreach (var key in rewards.Keys)
                        {
                            if (stepRewardInfo != null)
                                stepRewardInfo.Clear();
                            DatabaseTools.CheckAndParseOrgData(rewards[key.ToString()], out stepRewardInfo);
                            if (stepRewardInfo != null && stepRewardInfo.Count > 0)
                            {
                                if (reward != null)
                                    reward.Clear();
                                DatabaseTools.UpdateData(stepRewardInfo, "payment_amount", ref TargetRechargeAmount);
                                DatabaseTools.CheckAndParseOrgData(stepRewardInfo["rewards"], out reward);
                                RebateByRechargeRewards rewa = new RebateByRechargeRewards();
                                //返利总额数据
                                if (TargetRechargeAmount >= 0)
                                    rewa.TargetRechargeAmount = TargetRechargeAmount;
                                // The step number comes from the key in the rewards table: key "2"
                                // gives Step 2, and a key that is not an integer gives Step 0.
                                int.TryParse(key.ToString(), out step);
                                //返利等级数据
                                rewa.Step = step;
                                //领取条件数据
                                if (reward != null)
                                {
                                    for(int i = 0; i < reward.Count; i ++)
                                    {
                                        // Each reward entry is a table keyed by item id. Its value
                                        // holds item_amount and shine, and shine equal to 1 marks
                                        // the item for a special effect. One entry can hold
                                        // several items.
                                        Hashtable h = reward[i] as Hashtable;
                                        if (h != null)
                                        { 
                                            var it = h.Keys.GetEnumerator();
                                            while (it.MoveNext())
                                            {
                                                RebateByRechargeRewards.RewardItemInfo rri = new RebateByRechargeRewards.RewardItemInfo();
                                                rewardItemId = it.Current.ToString();
                                                rewardItemCount = 0;
                                                needSpecialEffect = 0;
                                                DatabaseTools.UpdateData(h[rewardItemId] as Hashtable, "item_amount", ref rewardItemCount);
                                                DatabaseTools.UpdateData(h[rewardItemId] as Hashtable, "shine", ref needSpecialEffect);
                                                rri.rewardItemId = rewardItemId;
                                                rri.rewardItemCount = rewardItemCount;
                                                rri.hasSpecialEffect = needSpecialEffect == 1;
                                                rewa.rewardItemInfoList.Add(rri);
                                            }  
                                        }
                                        
                                    }  
                                }

                                // Replaces any tier already held for this step, including one
                                // marked claimed in an earlier decode.
                                AddRebateReward(rewa);
                            }
                        }
                    }   
                }
            }

          

            //====user_payment_return_info====
            if (data != null && data.ContainsKey("user_payment_return_info"))
            {
                //当前参与返利活动玩家的充值信息
                DatabaseTools.CheckAndParseOrgData(data["user_payment_return_info"], out user);
                //累计充值总金额
                if (user != null)
                {
                    // total_payment sets the amount that CanCollectTotalCount compares against
                    // each tier's target.
                    DatabaseTools.UpdateData(user, "total_payment", ref rechargedAmount);
                    //获取已领取返利的集合
                    DatabaseTools.CheckAndParseOrgData(user["has_gain_rewards"],out gainRewardsArr);
                    //通知数据
                    UpdateRewardsData(gainRewardsArr);
                }
                
            }

        }

        /// <summary>
        /// 更新已领奖励的数据
        /// </summary>
        /// <param name="collectedRewards"></param>
        private void UpdateRewardsData(ArrayList collectedRewards)
        {
            // Marks each listed step as claimed, and ignores steps with no matching tier. The
            // re-add moves the tier to the end of the list; step order returns only when
            // RebateRewardsList is read.
            if (collectedRewards != null)
            {
                for (int i = 0; i < collectedRewards.Count; i++)
                {
                    int step = 0;
                    // A non-integer entry parses to step 0, so it only marks a tier whose step is
                    // 0.
                    int.TryParse(collectedRewards[i].ToString(), out step);
                    //根据step获取已领取奖励对象
                    RebateByRechargeRewards reb = rebateRewardsList.Find(x => x.Step == step);
                    if (reb != null)
                    {
                        reb.Rebated = true;
                        AddRebateReward(reb);//添加的时候会判断之前是否存在重复的数据
                    }
                }
            }
        }

        /// <summary>
        /// 重置某些数据
        /// </summary>
        private void ResetRewardsData()
        {
            //每次请求时会重置累计的充值金额
            rechargedAmount = 0;
            // Clears only the total and the claim flags. Tiers and their targets stay until a
            // later decode replaces them.
            if (rebateRewardsList != null)
            {
                for (int i = 0; i < rebateRewardsList.Count; i++)
                {
                    rebateRewardsList[i].Rebated = false;
                }   
            }
        }


        public int SortByStep(RebateByRechargeRewards a, RebateByRechargeRewards b)
        {
            // Ascending by Step. RebateRewardsList passes this to List.Sort on every read.
            return a.Step.CompareTo(b.Step);
        }
    }
}
