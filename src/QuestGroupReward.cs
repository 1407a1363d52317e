/*
 * Builds the reward list for the group a quest belongs to: each entry in the group's rewards
 * becomes a ConsumableReward, and entries whose ID has no item in the item table are dropped.
 */
using System.Collections.Generic;

public class QuestGroupReward : QuestReward
{
	public static List<QuestReward> CreateReward(long questId)
	{
		var quest = ConfigManager.inst.DB_Quest.GetData(questId);
	    var group = ConfigManager.inst.DB_QuestGroup.GetData(quest.groupId);
		List<QuestReward> rewardList = new List<QuestReward>();

		var list = group.Rewards.GetRewards();
		for (int i = 0; i < list.Count; i++)
		{
			var item = ConfigManager.inst.DB_Items.GetItem(list[i].internalID);
			QuestReward reward = null;
			if (item != null)
			{
				reward = new ConsumableReward(list[i].internalID, list[i].value);
				rewardList.Add(reward);
			}
		}
		return rewardList;
	}
}
