// Stand-in for the game server's daily quest claim, for the one player: a done daily quest (status
// 1, config quest category "daily") gives its reward items and resource payouts to the bag and the
// city, and leaves the quest table.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Quest:collectDailyQuestReward")]
		void CollectDailyQuest(JObject param, JObject reply)
		{
			long id = (long?)param["quest_id"] ?? 0;
			JObject quest = Row("quest", "quest_id", id);
			JToken config = Config("quest.json")[id.ToString()];
			if (quest == null || (int)quest["status"] != 1 || (string)config?["category"] != "daily")
			{
				Refuse(reply, "daily quest " + id + " is not done");
				return;
			}
			Rows("quest").Remove(quest);
			JArray items = new JArray();
			foreach (int n in new[] { 1, 2 })
			{
				long itemId = (long)config["reward_id_" + n];
				if (itemId > 0)
					items.Add(AddItem(itemId, (long)config["reward_value_" + n]).DeepClone());
			}
			JObject city = Row("city", "uid", (long)_player["uid"]);
			foreach (JProperty resource in ((JObject)city["resources"]).Properties().ToList())
				resource.Value = (long)resource.Value + ((long?)config[resource.Name + "_payout"] ?? 0);
			reply["data"] = new JObject
			{
				{ "consumables", items }, { "city", new JArray(city.DeepClone()) },
				{ "remove", new JObject { { "quest", new JArray(id) } } }
			};
		}
	}
}
