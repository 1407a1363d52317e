// Stand-in for the game server's dice event (casino:*Craps*, casino:crap), for the one player: the
// event of dice group 1 runs from a day before the server started to a week after it. The board
// holds the group's rewards (config dice_main), shuffled again by a refresh (free once a day, then
// for gold). A roll, free once a day (game_config dice_free_daily_number) and otherwise paid in
// the group's chips, picks a board slot with the left die and a multiple with the right one and
// pays the slot's reward (items, or points) that many times; the player starts with the 60 points of
// the day before. Points buy a score box's reward
// (casino:exchangeCrapsReward); chips come free for gold topped up and for the day's activity
// points (casino:crapsClaim, type 0 and 1).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		const long DiceGroup = 1;
		JObject _dice;
		readonly Random _diceRandom = new Random();

		JObject Dice
		{
			get
			{
				if (_dice == null)
				{
					long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					_dice = new JObject
					{
						{ "start_time", now - 86400 }, { "end_time", now + 7 * 86400 }, { "group_id", DiceGroup },
						{ "integral", 60 }, { "integral_reward", new JArray(Config("dice_score_box.json").Properties().Select(p => 0)) },
						{ "today_crap", 0 }, { "today_refresh", 0 }, { "current_gold", 0 }, { "gold_claim_number", 0 },
						{ "get_item_daily_score", 100 }, { "get_item_daily_number", 1 }, { "daily_is_claim", 0 }
					};
					ShuffleDiceBoard();
				}
				return _dice;
			}
		}

		/// <summary>The event as the client decodes it, with today's activity points.</summary>
		JObject DiceState()
		{
			JObject state = (JObject)Dice.DeepClone();
			state["current_daily_score"] = DailyScore();
			return state;
		}

		void ShuffleDiceBoard()
		{
			JArray board = new JArray();
			foreach (JToken row in Config("dice_main.json").Properties().Select(p => p.Value).Where(r => (long)r["group_id"] == DiceGroup).OrderBy(r => _diceRandom.Next()))
			{
				bool score = (int)row["is_score"] == 1;
				board.Add(new JObject { { "item_id", score ? 0 : (long)row["reward_id"] }, { "amount", row["number"] }, { "type", score ? 1 : 0 }, { "multiple", 1 } });
			}
			_dice["reward_list"] = board;
		}

		/// <summary>The value of game_config's row of that id; null if there is none.</summary>
		JToken GameConfig(string id)
		{
			JToken row = Config("game_config.json").Properties().Select(p => p.Value).FirstOrDefault(r => (string)r["id"] == id);
			return row != null ? row["value"] : null;
		}

		long GameConfigValue(string id)
		{
			return (long?)GameConfig(id) ?? 0;
		}

		/// <summary>Adds count of the item to the player's bag, its row going into changed.</summary>
		void GiveItem(JObject changed, long itemId, long count)
		{
			JObject held = AddItem(itemId, count);
			JArray rows = (JArray)(changed["consumables"] ?? (changed["consumables"] = new JArray()));
			rows.Add(held.DeepClone());
		}

		JToken DiceGroupConfig
		{
			get { return Config("dice_group.json")[DiceGroup.ToString()]; }
		}

		[Action("casino:getCrapsInfo")]
		void DiceInfo(JObject param, JObject reply)
		{
			reply["payload"] = DiceState();
		}

		[Action("casino:crap")]
		void DiceRoll(JObject param, JObject reply)
		{
			int number = (int)param["number"];
			JObject changed = new JObject();
			bool free = number == 1 && (long)Dice["today_crap"] < GameConfigValue("dice_free_daily_number");
			if (!free && !Pay(reply, changed, (long)DiceGroupConfig["props_id"], (long)DiceGroupConfig[number == 1 ? "play_one_cost" : "play_ten_cost"]))
				return;
			JArray board = (JArray)Dice["reward_list"];
			JArray rewards = new JArray();
			for (int i = 0; i < number; i++)
			{
				JObject reward = (JObject)board[_diceRandom.Next(board.Count)].DeepClone();
				long multiple = _diceRandom.Next(1, 7);
				reward["multiple"] = multiple;
				rewards.Add(reward);
				long amount = (long)reward["amount"] * multiple;
				if ((int)reward["type"] == 1)
					Dice["integral"] = (long)Dice["integral"] + amount;
				else
					GiveItem(changed, (long)reward["item_id"], amount);
			}
			Dice["today_crap"] = (long)Dice["today_crap"] + number;
			reply["payload"] = new JObject { { "reward", rewards }, { "integral", Dice["integral"] }, { "today_crap", Dice["today_crap"] } };
			reply["data"] = changed;
		}

		[Action("casino:refreshCraps")]
		void DiceRefresh(JObject param, JObject reply)
		{
			JObject changed = new JObject();
			if ((long)Dice["today_refresh"] >= GameConfigValue("dice_refresh_free_daily_number") && !Pay(reply, changed, 0, GameConfigValue("dice_refresh_costgold")))
				return;
			Dice["today_refresh"] = (long)Dice["today_refresh"] + 1;
			ShuffleDiceBoard();
			reply["payload"] = DiceState();
			reply["data"] = changed;
		}

		/// <summary>The score box of level line, reached, pays its reward of choice index (both from 1).</summary>
		[Action("casino:exchangeCrapsReward")]
		void DiceExchange(JObject param, JObject reply)
		{
			int line = (int)param["line"];
			int index = (int)param["index"];
			JToken box = Config("dice_score_box.json").Properties().Select(p => p.Value).FirstOrDefault(b => (int)b["level"] == line);
			JArray status = (JArray)Dice["integral_reward"];
			if (box == null || (long)box["score"] > (long)Dice["integral"] || (int)status[line - 1] != 0 || index < 1 || index > ((JObject)box["rewards"]).Count)
			{
				Refuse(reply, "score box " + line + " cannot be exchanged");
				return;
			}
			JProperty reward = ((JObject)box["rewards"]).Properties().ElementAt(index - 1);
			status[line - 1] = index;
			JObject changed = new JObject();
			GiveItem(changed, long.Parse(reward.Name), (long)reward.Value);
			reply["payload"] = DiceState();
			reply["data"] = changed;
		}

		/// <summary>Type 0: the chips that the gold topped up earns; type 1: the chips of the day's activity points.</summary>
		[Action("casino:crapsClaim")]
		void DiceClaim(JObject param, JObject reply)
		{
			JToken group = DiceGroupConfig;
			long chips;
			if ((int)param["type"] == 0)
			{
				long need = (long)group["get_props_need_gold"];
				chips = need > 0 ? (long)Dice["current_gold"] / need * (long)group["get_props_count"] - (long)Dice["gold_claim_number"] : 0;
				Dice["gold_claim_number"] = (long)Dice["gold_claim_number"] + Math.Max(chips, 0);
			}
			else
			{
				chips = (long)Dice["daily_is_claim"] == 0 && DailyScore() >= (long)Dice["get_item_daily_score"] ? (long)Dice["get_item_daily_number"] : 0;
				if (chips > 0)
					Dice["daily_is_claim"] = 1;
			}
			if (chips <= 0)
			{
				Refuse(reply, "no free chips to claim");
				return;
			}
			JObject changed = new JObject();
			GiveItem(changed, (long)group["props_id"], chips);
			reply["payload"] = DiceState();
			reply["data"] = changed;
		}
	}
}
