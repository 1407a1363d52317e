using System;

/// <summary>
/// Claims the rewards of the player's empire and daily quests and of the finished quest group. The server's
/// reply carries the changed quest rows, which update DBManager.DB_Quest.
/// </summary>
public class QuestManager
{
    public event Action<QuestRewardAgent> OnQuestClaimed;

    /// <summary>
    /// A daily quest's reward is collected with the daily call, any other with the empire one.
    /// </summary>
    public void ClaimQuest(long questId)
    {
        QuestInfo info = ConfigManager.inst.DB_Quest.GetData(questId);
        bool daily = info != null && info.Category == ServerConst.str_quest_json_key_daily_quest;
        RequestManager.inst.SendRequest(daily ? ServerConst.str_quest_method_collectDailyQuestReward : ServerConst.str_quest_method_collectEmpireQuestReward, Utils.Hash("city_id", PlayerData.inst.cityId, "quest_id", questId), delegate (bool ret, object data)
        {
            if (!ret)
                return;
            if (OnQuestClaimed != null)
                OnQuestClaimed(new QuestRewardAgent(questId, ConfigManager.inst.DB_Quest.GetData(questId)));
        }, true);
    }

    /// <summary>
    /// Claims the reward of the current quest group, then calls onClaimed.
    /// </summary>
    public void ClaimGroupQuest(Action onClaimed)
    {
        RequestManager.inst.SendRequest(ServerConst.str_quest_method_collectSpecialQuestReward, Utils.Hash("city_id", PlayerData.inst.cityId), delegate (bool ret, object data)
        {
            if (ret && onClaimed != null)
                onClaimed();
        }, true);
    }
}
