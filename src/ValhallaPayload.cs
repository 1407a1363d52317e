/*
 * Lazily created singleton that caches the alliance hall's server state and answers questions
 * about it for the hall UI. Initialize and RequestValhallaData load the hall state, and Decode
 * stores the celebration reset time and five feature switches, then raises
 * OnSacrificeCountChangeEvent. OpenValhallaFunction reads those switches before opening a dialog
 * and shows a toast when a feature is off. The celebration helpers each resolve the main config
 * from the alliance's servantId, falling back to the default entry, and compare alliance and
 * personal points against that config's per-step score tables. It also holds the celebration rank
 * list and running per-item smelter pick counts.
 */
using UnityEngine;
using DB;
using UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using I2.Loc;

public class ValhallaPayload
{
    private static ValhallaPayload _instance;
    /// <summary>
    /// Filled from the server's cele_refresh_time; it is zero until the first successful decode and
    /// again after Dispose.
    /// </summary>
    private int _valhallaCelebrationResetTime;
    /// <summary>
    /// Every feature switch starts off, so OpenValhallaFunction refuses each gated dialog until
    /// Decode has read a "switch" table.
    /// </summary>
    private bool _function_on_off_sacrifice = false;
    private bool _function_on_off_celebration = false;
    private bool _function_on_off_achievement = false;
    private bool _function_on_off_shop = false;
    private bool _function_on_off_leaderboard = false;

    public static ValhallaPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ValhallaPayload();
            }
            return _instance;
        }
    }

    public int ValhallaCelebrationResetTime
    {
        get
        {
            return _valhallaCelebrationResetTime;
        }
    }

    public string SacrificePrestigeName
    {
        get
        {
            return Utils.XLAT("alliance_hero_hall_honor_name");
        }
    }

    public string SacrificeCrystalName
    {
        get
        {
            return Utils.XLAT("item_alliance_hero_hall_crystals_name");
        }
    }

    public string ValorCoinName
    {
        get
        {
            return Utils.XLAT("item_alliance_hero_coin_name");
        }
    }

    public string ValorCoinImagePath
    {
        get
        {
            return "Texture/Valhalla/icon_hero_coin";
        }
    }

    public string SacrificeCrystalImagePath
    {
        get
        {
            return "Texture/Valhalla/icon_hero_hall_crystals";
        }
    }

    public string SacrificePrestigeImagePath
    {
        get
        {
            return "Texture/Valhalla/icon_hero_honor";
        }
    }

    public event Action OnSacrificeCountChangeEvent;


    /// <summary>
    /// The hall record must exist and must not be cleared away. A completed hall needs durability
    /// of at least InvalidDurability, and any other state needs full MaxDurability; for example,
    /// with MaxDurability 100, a hall still building at 80 returns false.
    /// </summary>
    public bool CanOpenValhalla()
    {
        var buildConfig = ConfigManager.inst.DB_AllianceBuildings.Get(ConfigManager.inst.DB_AllianceBuildings.AllianceValhallaConfigId);
        var myData = DBManager.inst.DB_AllianceValhalla.GetMyValhallaDataByBuildingConfigId(ConfigManager.inst.DB_AllianceBuildings.AllianceValhallaConfigId);
        
        if (myData == null || myData.ClearAway == 1)
            return false;

        if (myData.CurrentState == AllianceValhallaData.State.COMPLETE)
            return myData.Durability >= buildConfig.InvalidDurability;
        else
            return myData.Durability >= buildConfig.MaxDurability;
    }

    /// <summary>
    /// Loads the same endpoint as RequestValhallaData through SendLoader; on success the data goes
    /// through Decode, and on failure nothing is stored.
    /// </summary>
    public void Initialize()
    {
        RequestManager.inst.SendLoader("AllianceHallvalor:loadAllianceHallValor", null, (ret, data) =>
        {
            if (ret)
            {
                Decode(data);
            }
            return;
        }, true, false);
    }

    public void FireSacrificeCountChangedEvent()
    {
        if (OnSacrificeCountChangeEvent != null)
        {
            OnSacrificeCountChangeEvent();
        }
    }

    /// <summary>
    /// 获取英灵殿状态
    /// </summary>
    /// <param name="callback"></param>
    public void RequestValhallaData(Action<bool, object> callback)
    {
        // On success Decode runs before the callback, so the callback already sees the updated
        // switches and reset time; the callback also receives the raw result when the request
        // fails.
        RequestManager.inst.SendRequest("AllianceHallvalor:loadAllianceHallValor", null,
            (ret, result)  =>
            {
                if (ret)
                {
                    Decode(result);
                }

                if (callback != null)
                {
                    callback(ret, result);
                }
            }, true);
    }

    /// <summary>
    /// Each key is read only when present, so a partial payload leaves the other fields as they
    /// were; an unparsable cele_refresh_time sets the field to 0, because TryParse writes 0 on
    /// failure.
    /// </summary>
    private void Decode(object data)
    {
        var hashtable = data as Hashtable;
        if (hashtable != null && hashtable.ContainsKey("cele_refresh_time"))
        {
            Int32.TryParse(hashtable["cele_refresh_time"].ToString(), out _valhallaCelebrationResetTime);
        }

        if (hashtable != null && hashtable.ContainsKey("switch") && hashtable["switch"] != null)
        {
            var function = hashtable["switch"] as Hashtable;
            if (function != null)
            {
                DatabaseTools.UpdateData(function, "hallavlor_sacrifice", ref _function_on_off_sacrifice);
                DatabaseTools.UpdateData(function, "hallavlor_celebration", ref _function_on_off_celebration);
                DatabaseTools.UpdateData(function, "hallavlor_achievement", ref _function_on_off_achievement);
                DatabaseTools.UpdateData(function, "hallavlor_shop", ref _function_on_off_shop);
                DatabaseTools.UpdateData(function, "hallavlor_leaderboard", ref _function_on_off_leaderboard);
            }
        }
        // Raised after every decode, even when the payload was not a Hashtable, so listeners
        // refresh after each load.
        FireSacrificeCountChangedEvent();
    }

    public void OpenValhallaMainUI()
    {
        //打开主界面前，先请求一个接口，主要是为了更新用户的联盟贡献值
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        // The main dialog opens only after the member info request succeeds; on failure nothing
        // opens and no message is shown here.
        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData,
            (bool ret, object data) =>
            {
                if (ret)
                {
                    UIManager.inst.OpenDlg("Valhalla/ValhallaMainDlg", null, true, true, true);
                }
            },
            true);
    }

    /// <summary>
    /// Only the reset time is cleared; the switches, the rank list, the smelter counts and the
    /// singleton instance keep their values.
    /// </summary>
    public void Dispose()
    {
        _valhallaCelebrationResetTime = 0;
    }

    public void OpenValhallaFunction(string dialogType, UI.Dialog.DialogParameter param = null)
    {
        // Starts true, so any dialog type not named in the switch below opens without a switch
        // check.
        var isFunctionOn = true;
        switch (dialogType)
        {
            case "Valhalla/ValhallaStoreDlg":
                isFunctionOn = _function_on_off_shop;
                break;

            case "Valhalla/ValhallaCeremonyDlg":
                isFunctionOn = _function_on_off_sacrifice;
                break;

            case "Valhalla/ValhallaAchievementDlg":
                isFunctionOn = _function_on_off_achievement;
                break;

            case "Valhalla/ValhallaAllianceCelebrationDlg":
                isFunctionOn = _function_on_off_celebration;
                break;

            // The leaderboard dialog and the rank popup both follow the celebration switch.
            case "LeaderBoard/LeaderRankBoardDlg":
                isFunctionOn = _function_on_off_celebration;
                break;
            // The rank popup is opened as a popup rather than a dialog, so this case returns early
            // and param is not passed.
            case "Valhalla/ValhallaAllianceCelebrationRankPopup":
                isFunctionOn = _function_on_off_celebration;
                if (isFunctionOn)
                    UIManager.inst.OpenPopup(dialogType);
                else
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_temporary_closed"));
                return;
        }

        if (isFunctionOn)
            UIManager.inst.OpenDlg(dialogType, param, true, true, true);
        else
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_temporary_closed"));
    }


    /// <summary>
    /// Filled only by DecodeCelebrationRank. The property returns this same list object, so holders
    /// of it see it cleared and refilled in place after each successful rank request.
    /// </summary>
    List<CelebrationRankData> celebrationDataList = new List<CelebrationRankData>();

    /// <summary>
    /// 获取排行榜数据
    /// </summary>
    public List<CelebrationRankData> CelebrationDataList
    {
        get
        {
            return celebrationDataList;
        }
    }

    /// <summary>
    /// 获取联盟成就个人最大积分
    /// </summary>
    public int MaxPersonalCelebrationContribution
    {
        get
        {
            // Returns 0 when the config entry is absent.
            var personalMaxCelebrationData = ConfigManager.inst.DB_GameConfig.GetData("alliance_celebration_individual_score_max");
            if (personalMaxCelebrationData != null)
                return personalMaxCelebrationData.ValueInt;
            return 0;
        }
    }

    /// <summary>
    /// 播放收集动效
    /// </summary>
    /// <param name="itemImage"></param>
    /// <param name="count"></param>
    public void ShowCollectEffect(string itemImage, long count)
    {
        // Clearing first means only this one item is animated.
        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.itemsTL.Add(new Item2RewardInfo.Data()
        {
            count = count,
            image = itemImage
        });
        RewardsCollectionAnimator.Instance.CollectItemsTL(false);
        AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
    }

    /// <summary>
    /// 联盟成就宝箱配置
    /// </summary>
    public long GetCelebrationStepRewardId(int rewardIndex)
    {
        // Uses the default celebration config when there is no alliance or servantId is not
        // positive; -1 means there is no config or no reward for that index.
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        if (mainInfo != null && mainInfo.StepRewardDict.ContainsKey(rewardIndex))
            return mainInfo.StepRewardDict[rewardIndex];
        else
            return -1;
    }

    /// <summary>
    /// 联盟成就宝箱奖励配置
    /// </summary>
    public ValhallaAllianceCelebrationRewardInfo GetCelebrationStepRewardInfo(int rewardIndex)
    {
        var stepRewardId= GetCelebrationStepRewardId(rewardIndex);
        // A missing id is passed on as -1, and the result then depends on what the reward table
        // returns for that id.
        return ConfigManager.inst.DB_AllianceCelebrationReward.Get(stepRewardId);
    }

    /// <summary>
    /// 获取可领取的联盟成就宝箱数量
    /// </summary>
    public int GetAllianceCelebrationCollectableCount()
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        // Steps are counted from 1 to StepScoreDict.Count, so the step keys are expected to be 1
        // to N; a key outside that range is never checked.
        int _collectableCount = 0;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        if (mainInfo != null)
        {
            for (var i = 1; i <= mainInfo.StepScoreDict.Count; i++)
            {
                var isCollectable = IsCelebrationRewardCollectable(i);
                if (isCollectable)
                    _collectableCount++;
            }
        }

        return _collectableCount;
    }

    /// <summary>
    /// 获取联盟成就最大step（普通4档宝箱）
    /// </summary>
    /// <param name="rewardIndex"></param>
    /// <returns></returns>
    public int GetCelebrationMaxStep(int rewardIndex)
    {
        // Returns the number of step score entries, or 0 without a config.
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        if (mainInfo != null)
            return mainInfo.StepScoreDict.Count;

        return 0;
    }

    /// <summary>
    /// 当前联盟成就的宝箱等级
    /// </summary>
    public int GetCelebrationCurrentStep(long currentPoint)
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        int currentStep = 0;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        if (mainInfo != null)
        {
            // Walks from the highest step down and returns the first threshold reached. For
            // example, with thresholds {1:100, 2:300, 3:600}, 350 points gives step 2, and fewer
            // than 100 points gives 0.
            for (int i = mainInfo.StepScoreDict.Count; i >= 1; i--)
            {
                if (mainInfo.StepScoreDict.ContainsKey(i) && currentPoint >= mainInfo.StepScoreDict[i])
                {
                    return i;
                }
            }
        }

        return currentStep;
    }

    /// <summary>
    /// 计算当前联盟成就分真实处于哪个分过段
    /// </summary>
    public float GetCelebrationCurrentPercent(long currentPoint)
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        int currentStep = GetCelebrationCurrentStep(currentPoint);

        if (mainInfo != null)
        {
            // Gives the fraction of the way from the current step's threshold to the next one.
            // With thresholds {1:100, 2:300, 3:600}, 350 points gives (350-300)/(600-300) ≈ 0.167,
            // and at step 0 the lower bound stays 0, so 50 points gives 0.5. At the top step there
            // is no next key, so the result is 0.
            long currentStep_StepScore = 0;
            long currentStep_1_StepScore = 0;
            if (mainInfo.StepScoreDict.ContainsKey(currentStep))
                currentStep_StepScore = mainInfo.StepScoreDict[currentStep];
            if (mainInfo.StepScoreDict.ContainsKey(currentStep + 1))
                currentStep_1_StepScore = mainInfo.StepScoreDict[currentStep + 1];

            if (currentStep_1_StepScore <= 0)
                return 0f;
            // The difference is cast to float, so the division is not integer division.
            return ((float)(currentPoint - currentStep_StepScore)) / (currentStep_1_StepScore - currentStep_StepScore);
        }

        return 0f;
    }

    /// <summary>
    /// 联盟成就宝箱积分配置
    /// </summary>
    public int GetCelebrationStepScore(int rewardIndex)
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        // Returns -1 when there is no config or no step with that index.
        if (mainInfo != null && mainInfo.StepScoreDict.ContainsKey(rewardIndex))
            return mainInfo.StepScoreDict[rewardIndex];
        else
            return -1;
    }

    /// <summary>
    /// 联盟成就个人宝箱积分配置
    /// </summary>
    public int GetCelebrationIndividualStepScore(int rewardIndex)
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        else
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");

        // Reads the personal threshold table; returns -1 when there is no config or no entry for
        // that index.
        if (mainInfo != null && mainInfo.IndividualStepScoreDict.ContainsKey(rewardIndex))
            return mainInfo.IndividualStepScoreDict[rewardIndex];
        else
            return -1;
    }

    /// <summary>
    /// 联盟成就宝箱是否可收集
    /// </summary>
    public bool IsCelebrationRewardCollectable(int rewardIndex)
    {
        // A chest is collectable only when all three conditions hold: alliance points reach the
        // step threshold, the player has not claimed it, and the player's own points reach the
        // individual threshold for that step.
        if (IsCelebrationRewardUnlocked(rewardIndex) && !IsCelebrationRewardCollected(rewardIndex))
        {
            // 判断个人是否收集
            var selfCelebrationData = DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid, PlayerData.inst.allianceId);
            // allianceData is known to be non-null here, because IsCelebrationRewardUnlocked
            // returns false without it.
            var mainInfo = PlayerData.inst.allianceData.servantId > 0 ? ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId) : ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");
            if (selfCelebrationData != null && mainInfo != null && mainInfo.IndividualStepScoreDict.ContainsKey(rewardIndex) &&
                selfCelebrationData.Point >= mainInfo.IndividualStepScoreDict[rewardIndex])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 联盟成就宝箱是否解锁
    /// </summary>
    public bool IsCelebrationRewardUnlocked(int rewardIndex)
    {
        // Compares the alliance's celebrationPoint with that step's threshold; a missing alliance,
        // config or step gives false.
        if (PlayerData.inst.allianceData != null)
        {
            var _mainInfo = PlayerData.inst.allianceData.servantId > 0 ? ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId) : ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");
            if (_mainInfo != null)
            {
                if (_mainInfo.StepScoreDict.ContainsKey(rewardIndex) )
                {
                    if (PlayerData.inst.allianceData.celebrationPoint  >= _mainInfo.StepScoreDict[rewardIndex])
                        return true;
                }
                else
                    return false;
            }        
        }
        return false;
    }

    /// <summary>
    /// 联盟成就宝箱是否已领取
    /// </summary>
    public bool IsCelebrationRewardCollected(int rewardIndex)
    {
        // A chest counts as claimed when its index is in ClaimedChest for this player's uid and
        // current alliance id.
        var userCelebrationdata = DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid, PlayerData.inst.allianceId);
        if (userCelebrationdata != null && userCelebrationdata.ClaimedChest != null && userCelebrationdata.ClaimedChest.Contains(rewardIndex))
            return true;

        return false;
    }

    public bool HasValhallaStorePickPermission()
    {
        // Requires alliance data and a member record for the current uid that grants alliance
        // store access.
        if (PlayerData.inst.allianceData == null)
            return false;
        AllianceMemberData myData = PlayerData.inst.allianceData.members.Get(PlayerData.inst.uid);
        return myData != null && myData.HasAllianceStoreAccess();
    }

    /// <summary>
    /// This is a plain delegate field rather than an event, so assigning it with = replaces any
    /// earlier listeners.
    /// </summary>
    public Action<AllianceHeroHallSmelterInfo> OnSmelterDataChanged;

    public void PushSmelterDataChange(AllianceHeroHallSmelterInfo smelterInfo)
    {
        if (OnSmelterDataChanged != null)
        {
            OnSmelterDataChanged(smelterInfo);
        }
    }
    /// <summary>
    /// Keyed by item id. Values only grow through AddSmelterPickedCount, and Dispose does not clear
    /// them.
    /// </summary>
    Dictionary<long, long> _smelterItemDict = new Dictionary<long, long>();

    public Dictionary<long, long> SmelterItemDict
    {
        get { return _smelterItemDict; }
    }

    public long GetSmelterPickedCount(long itemId)
    {
        if (SmelterItemDict.ContainsKey(itemId))
        {
            return SmelterItemDict[itemId];
        }

        return 0;
    }

    /// <summary>
    /// The first call creates the entry and later calls add to it; for example, adding 2 and then 3
    /// for item 5 leaves 5.
    /// </summary>
    public void AddSmelterPickedCount(long itemId, long itemCount)
    {
        if (!SmelterItemDict.ContainsKey(itemId))
        {
            SmelterItemDict.Add(itemId, itemCount);
        }
        else
        {
            SmelterItemDict[itemId] += itemCount;
        }
    }

    /// <summary>
    /// 解析联盟成就排行
    /// </summary>
    private void DecodeCelebrationRank(object data)
    {
        // Null data returns before clearing, so the previous list stays; a payload without "rank"
        // leaves the list empty.
        if (data == null)
            return;

        celebrationDataList.Clear();
        var hashtable = data as Hashtable;
        if (hashtable.ContainsKey("rank") && hashtable["rank"] != null)
        {
            var rankList = hashtable["rank"] as ArrayList;
            for (int i = 0; i < rankList.Count; i++)
            {
                Hashtable rankData = rankList[i] as Hashtable;
                var celebrationRankData = new CelebrationRankData();
                celebrationRankData.Decode(rankData);
                celebrationDataList.Add(celebrationRankData);
            }
        }

    }

    /// <summary>
    /// 判断是否所有联盟旗帜全部解锁
    /// </summary>
    public bool AreAllBannersUnlocked(long prestige)
    {
        // Returns true only when the banner list is non-empty and prestige reaches every banner's
        // prestige. For example, with banners needing 100 and 500, a prestige of 400 gives false;
        // an empty list also gives false.
        var ret = true;
        var bannerlist = ConfigManager.inst.DB_AllianceBanner.GetInfoList();
        if (bannerlist.Count > 0)
        {
            for (int i = 0; i < bannerlist.Count; i++)
            {
                if (prestige < bannerlist[i].prestige)
                {
                    ret = false;
                }
            }
        }
        else
        {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// 英雄召唤请求
    /// </summary>
    public void SendHeroSummonRequest(System.Action<bool, object> callback, long servantId)
    {
        Hashtable postData = new Hashtable();
        // The callback is passed straight through, and no response data is decoded here.
        postData["servant_id"] = servantId;
        MessageHub.inst.GetPortByAction("AllianceHallvalor:summonServant").SendRequest(postData, callback, true);
    }

    /// <summary>
    /// 获取个人排行榜
    /// </summary>
    public void SendGetCelebrationRankRequest(System.Action<bool, object> callback, int type)
    {
        Hashtable postData = new Hashtable();
        postData["type"] = type;
        MessageHub.inst.GetPortByAction("AllianceHallvalor:getCelebrationRank").SendRequest(postData,
            (bool ret, object data) =>
            {
                // The rank list is decoded before the callback runs, so the callback can read the
                // fresh CelebrationDataList; the callback is not called on failure.
                if (ret)
                    DecodeCelebrationRank(data);
                if (ret && callback != null)
                    callback(ret, data);
            },
            true);
    }
}
