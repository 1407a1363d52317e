/*
 * Base class for all quest rewards and factory for a quest's reward list. Subclasses override the
 * icon, label, value and text getters, which return empty or zero here, and call base Claim to set
 * the collected flag. CreateReward reads one quest config row and emits rewards in a fixed order:
 * experience, speedup items, other items, then each positive payout.
 */
using System.Collections.Generic;

public class QuestReward : IQuestReward
{
	protected bool _isCollected;

	public bool isCollected
	{
		get { return _isCollected; }
	}

	public virtual bool IsCollected()
	{
		return isCollected;
	}

	public virtual void Claim()
	{
		_isCollected = true;
	}

	/// <summary>
	/// Order example: if item 1 is a resource item and item 2 is a speedup, the list starts with
	/// experience, then item 2, then item 1. Each reward object is added only once, because the
	/// second pass skips objects already in the list by reference.
	/// </summary>
	public static List<QuestReward> CreateReward(long questId)
	{
		var quest = ConfigManager.inst.DB_Quest.GetData(questId);
		List<QuestReward> rewardList = new List<QuestReward>();
		// Experience uses != 0 while the payouts below use > 0, so a negative experience value
		// still produces a reward.
		if (quest.Hero_XP != 0)
		{
			rewardList.Add(new ExperienceReward(quest.Hero_XP));
		}
		ItemStaticInfo itemInfo1 = ConfigManager.inst.DB_Items.GetItem(quest.Reward_ID_1);
		QuestReward reward1 = null;

		ItemStaticInfo itemInfo2 = ConfigManager.inst.DB_Items.GetItem(quest.Reward_ID_2);
		QuestReward reward2 = null;

		if (itemInfo1 != null)
		{
			reward1 = new ConsumableReward(quest.Reward_ID_1, quest.Reward_Value_1);
			if (itemInfo1.Type == ItemBag.ItemType.speedup)
			{
				rewardList.Add(reward1);
			}
		}

		if (itemInfo2 != null)
		{
			reward2 = new ConsumableReward(quest.Reward_ID_2, quest.Reward_Value_2);
			if (itemInfo2.Type == ItemBag.ItemType.speedup)
			{
				rewardList.Add(reward2);
			}
		}

		if (reward1 != null && rewardList.IndexOf(reward1) == -1)
		{
			rewardList.Add(reward1);
		}

		if (reward2 != null && rewardList.IndexOf(reward2) == -1)
		{
			rewardList.Add(reward2);
		}

		if (quest.Wood_Payout > 0)
		{
			rewardList.Add(new ResourceReward(CityManager.ResourceTypes.WOOD, quest.Wood_Payout));
		}

		if (quest.Food_Payout > 0)
		{
			rewardList.Add(new ResourceReward(CityManager.ResourceTypes.FOOD, quest.Food_Payout));
		}

		if (quest.Ore_Payout > 0)
		{
			rewardList.Add(new ResourceReward(CityManager.ResourceTypes.ORE, quest.Ore_Payout));
		}

		if (quest.Silver_Payout > 0)
		{
			rewardList.Add(new SilverReward(quest.Silver_Payout));
		}

		if (quest.Gold_PayOut > 0)
		{
			rewardList.Add(new GoldReward(quest.Gold_PayOut));
		}

		if (quest.Alliance_XP > 0)
		{
			rewardList.Add(new AllianceXPReward(quest.Alliance_XP));
		}

		if (quest.Alliance_Fund > 0)
		{
			rewardList.Add(new AllianceFundReward(quest.Alliance_Fund));
		}

		if (quest.Honor > 0)
		{
			rewardList.Add(new AllianceHonourReward(quest.Honor));
		}

		if (quest.power > 0)
		{
			rewardList.Add(new PowerReward(quest.power));
		}

		return rewardList;
	}

	public virtual string GetRewardIconName()
	{
		return string.Empty;
	}

	public virtual string GetRewardTypeName()
	{
		return string.Empty;
	}

	public virtual string GetValueText()
	{
		return string.Empty;
	}

	public virtual int GetValue()
	{
		return 0;
	}
}
