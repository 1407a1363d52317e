using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's Merlin trials progress (defeated battles, claimed chests, completed groups and the
/// mystery shop the last lost battle opened) and the answers the trials screens derive from it and
/// from the trials config. Decode takes the server's trials info.
/// </summary>
public class MerlinTrialsHelper
{
    private const string KEY_DEFEATED = "defeated";
    private const string KEY_CLAIMED_CHESTS = "claimed_chests";
    private const string KEY_COMPLETED_GROUPS = "completed_groups";
    private const string KEY_MYSTERY_SHOP_END_TIME = "mystery_shop_end_time";
    private const string KEY_MYSTERY_SHOP_BATTLE_ID = "mystery_shop_battle_id";

    private static MerlinTrialsHelper _inst;

    public static MerlinTrialsHelper inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new MerlinTrialsHelper();
            }
            return _inst;
        }
    }

    private HashSet<long> _defeatedBattles = new HashSet<long>();
    private HashSet<long> _claimedChests = new HashSet<long>();
    private HashSet<int> _completedGroups = new HashSet<int>();
    private long _mysteryShopEndTime;
    private int _mysteryShopBattleId;

    /// <summary>
    /// Takes the trials info sent by the server; keys missing from data leave their state as it was.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;

        ReadIds(data, KEY_DEFEATED, _defeatedBattles);
        ReadIds(data, KEY_CLAIMED_CHESTS, _claimedChests);
        if (data.ContainsKey(KEY_COMPLETED_GROUPS))
        {
            _completedGroups.Clear();
            ArrayList groups = data[KEY_COMPLETED_GROUPS] as ArrayList;
            if (groups != null)
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    int group = 0;
                    if (DatabaseTools.UpdateData(groups[i], ref group))
                        _completedGroups.Add(group);
                }
            }
        }
        DatabaseTools.UpdateData(data, KEY_MYSTERY_SHOP_END_TIME, ref _mysteryShopEndTime);
        DatabaseTools.UpdateData(data, KEY_MYSTERY_SHOP_BATTLE_ID, ref _mysteryShopBattleId);
    }

    private static void ReadIds(Hashtable data, string key, HashSet<long> target)
    {
        if (!data.ContainsKey(key))
            return;
        target.Clear();
        ArrayList ids = data[key] as ArrayList;
        if (ids == null)
            return;
        for (int i = 0; i < ids.Count; i++)
        {
            long id = 0;
            if (DatabaseTools.UpdateData(ids[i], ref id))
                target.Add(id);
        }
    }

    /// <summary>
    /// A battle's chest can be claimed once the battle is defeated, and only once.
    /// </summary>
    public MerlinChestStatus GetChestStatus(long battleId)
    {
        if (_claimedChests.Contains(battleId))
            return MerlinChestStatus.claimed;
        if (_defeatedBattles.Contains(battleId))
            return MerlinChestStatus.can_claim;
        return MerlinChestStatus.not_ready;
    }

    /// <summary>
    /// The battles of a group are fought in order: a battle can be attacked when it is the group's
    /// first or the one before it is defeated.
    /// </summary>
    public MerlinMonsterStatus GetMonsterStatus(long battleId)
    {
        if (_defeatedBattles.Contains(battleId))
            return MerlinMonsterStatus.defeated;

        MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
        if (info == null)
            return MerlinMonsterStatus.locked;

        List<MerlinTrialsMainInfo> battles = ConfigManager.inst.DB_MerlinTrialsMain.GetGroupBattles(info.trialId);
        int index = battles.IndexOf(info);
        if (index <= 0 || _defeatedBattles.Contains(battles[index - 1].internalId))
            return MerlinMonsterStatus.can_attack;
        return MerlinMonsterStatus.locked;
    }

    /// <summary>
    /// Whether today (server time) is one of the open days of the battle's trial group.
    /// </summary>
    public bool IsOpenDay(long battleId)
    {
        MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
        if (info == null)
            return false;
        MerlinTrialsGroupInfo group = ConfigManager.inst.DB_MerlinTrialsGroup.Get(info.trialId);
        if (group == null || group.openDay == null)
            return false;

        DayOfWeek day = Utils.ServerTime2DateTime(NetServerTime.inst.ServerTimestamp).DayOfWeek;
        int weekDay = day == DayOfWeek.Sunday ? 7 : (int)day;
        return group.openDay.Contains(weekDay);
    }

    public long GetMysteryShopEndTime()
    {
        return _mysteryShopEndTime;
    }

    public int GetMysteryShopBattleId()
    {
        return _mysteryShopBattleId;
    }

    /// <summary>
    /// The mystery shop is offered while the shop the server opened has not ended.
    /// </summary>
    public bool ShouldShowMysteryShop()
    {
        return _mysteryShopEndTime > NetServerTime.inst.ServerTimestamp;
    }

    /// <summary>
    /// No later battle of the same group has the same level.
    /// </summary>
    public bool IsLastBattleOfLevel(long battleId)
    {
        MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
        if (info == null)
            return false;
        List<MerlinTrialsMainInfo> battles = ConfigManager.inst.DB_MerlinTrialsMain.GetGroupBattles(info.trialId);
        for (int i = battles.IndexOf(info) + 1; i < battles.Count; i++)
        {
            if (battles[i].level == info.level)
                return false;
        }
        return true;
    }

    public bool IsLastBattleOfGroup(long battleId)
    {
        MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
        if (info == null)
            return false;
        List<MerlinTrialsMainInfo> battles = ConfigManager.inst.DB_MerlinTrialsMain.GetGroupBattles(info.trialId);
        return battles.IndexOf(info) == battles.Count - 1;
    }

    public bool IsGroupComplete(int trialId)
    {
        return _completedGroups.Contains(trialId);
    }

    public void SetGroupComplete(int trialId)
    {
        _completedGroups.Add(trialId);
    }
}
