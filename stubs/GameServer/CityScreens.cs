// Stand-in for the game server's calls of the city's screens, for the one player.
// The wish well: its wishes (gems) start at the free wishes of the player's highest wish well level
// (config wish_well) and are kept in memory; "Wishing:wish" is our reading (the client names no
// call for a wish): it spends one and adds the level's amount of the resource to the city.
// The lucky archer (casino:*): the stand-in's player has the feature unlocked and arrows (item
// casino_lucky_arrow) in the bag; a board holds the rewards of a group (config lucky_archer_rewards),
// a shot spends the step's arrows (lucky_archer_step_cost) and gives the reward's items, and the
// round is over when every reward is shot.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		int? _wishGems;
		const long LuckyArrow = 2604;
		JArray _luckyBoard;
		bool _luckyFinished;
		int _luckyRefreshes;

		/// <summary>The wish_well row of the player's highest wish well; null with no well.</summary>
		JToken WishWellLevel()
		{
			JObject buildings = Config("building.json");
			long uid = (long)_player["uid"];
			int level = ((JArray)_init["data"]["city_map"]).Cast<JObject>()
				.Where(b => (long)b["uid"] == uid && (string)buildings[(string)b["type_id"]]?["type"] == "wish_well")
				.Select(b => (int)b["level"]).DefaultIfEmpty(0).Max();
			return Config("wish_well.json").Properties().Select(p => p.Value).FirstOrDefault(r => (int)r["level"] == level);
		}

		JObject WishWellState()
		{
			if (_wishGems == null)
			{
				JToken row = WishWellLevel();
				_wishGems = row == null ? 0 : (int)row["free_gem"];
			}
			return new JObject { { "gems", _wishGems } };
		}

		[Action("Wishing:loadData")]
		void WishWellLoad(JObject param, JObject reply)
		{
			reply["payload"] = WishWellState();
		}

		[Action("Wishing:wish")]
		void WishWellWish(JObject param, JObject reply)
		{
			string resource = (string)param["resource"];
			JToken row = WishWellLevel();
			if (row == null || WishWellState().Value<int>("gems") <= 0 || row[resource ?? ""] == null)
			{
				reply["ok"] = 0;
				reply["msg"] = "no wish left";
				return;
			}
			_wishGems--;
			JObject city = Row("city", "uid", (long)_player["uid"]);
			city["resources"][resource] = (long)city["resources"][resource] + (long)row[resource];
			reply["payload"] = WishWellState();
			reply["data"] = new JObject { { "city", new JArray(city.DeepClone()) } };
		}

		JObject LuckyState()
		{
			if (_luckyBoard == null)
				LuckyDeal(0);
			return new JObject
			{
				{ "is_open", true }, { "props_id", LuckyArrow }, { "today_refresh", _luckyRefreshes },
				{ "finished", _luckyFinished }, { "reward_list", _luckyBoard.DeepClone() }
			};
		}

		/// <summary>A new board, every reward unshot, of the group (0: the first group).</summary>
		void LuckyDeal(long group)
		{
			JProperty[] rewards = Config("lucky_archer_rewards.json").Properties().ToArray();
			long chosen = group > 0 ? group : rewards.Select(p => (long)p.Value["group_id"]).Min();
			_luckyBoard = new JArray(rewards.Where(p => (long)p.Value["group_id"] == chosen)
				.Select((p, i) => new JObject { { "reward_id", long.Parse(p.Name) }, { "index", i }, { "opened_step", 0 } }));
			_luckyFinished = false;
		}

		/// <summary>Adds count (or takes, when negative) of the item to the bag; the changed row.</summary>
		JObject AddItem(long itemId, long count)
		{
			JObject item = Row("consumables", "item_id", itemId);
			if (item == null)
			{
				item = new JObject { { "item_id", itemId }, { "quantity", 0 } };
				((JArray)_init["data"]["consumables"]).Add(item);
			}
			item["quantity"] = (long)item["quantity"] + count;
			return item;
		}

		/// <summary>Shoots the board's reward at index; false when it is shot or the arrows are too few.</summary>
		bool LuckyShoot(int index, JArray changed)
		{
			JObject reward = _luckyBoard.Cast<JObject>().FirstOrDefault(r => (int)r["index"] == index);
			int step = _luckyBoard.Count(r => (int)r["opened_step"] > 0) + 1;
			JToken cost = Config("lucky_archer_step_cost.json")[step.ToString()];
			long arrows = (long?)Row("consumables", "item_id", LuckyArrow)?["quantity"] ?? 0;
			if (_luckyFinished || reward == null || (int)reward["opened_step"] > 0 || arrows < (cost == null ? 0 : (long)cost["cost"]))
				return false;
			changed.Add(AddItem(LuckyArrow, cost == null ? 0 : -(long)cost["cost"]).DeepClone());
			JToken row = Config("lucky_archer_rewards.json")[(string)reward["reward_id"]];
			changed.Add(AddItem((long)row["item_id"], (long)row["value"]).DeepClone());
			reward["opened_step"] = step;
			_luckyFinished = _luckyBoard.All(r => (int)r["opened_step"] > 0);
			return true;
		}

		[Action("casino:getLuckyInfo")]
		void LuckyInfo(JObject param, JObject reply)
		{
			reply["payload"] = LuckyState();
		}

		[Action("casino:luckyStart")]
		void LuckyStart(JObject param, JObject reply)
		{
			LuckyState();
			if (_luckyFinished)
				LuckyDeal((long)Config("lucky_archer_rewards.json")[(string)_luckyBoard[0]["reward_id"]]["group_id"]);
			reply["payload"] = LuckyState();
		}

		[Action("casino:luckyRefresh")]
		void LuckyRefresh(JObject param, JObject reply)
		{
			_luckyRefreshes++;
			LuckyDeal((long?)param["group_id"] ?? 0);
			reply["payload"] = LuckyState();
		}

		[Action("casino:luckyOpen")]
		void LuckyOpen(JObject param, JObject reply)
		{
			LuckyState();
			JArray changed = new JArray();
			if (!LuckyShoot((int)param["index"], changed))
			{
				reply["ok"] = 0;
				reply["msg"] = "cannot shoot";
				return;
			}
			reply["payload"] = LuckyState();
			reply["data"] = new JObject { { "consumables", changed } };
		}

		/// <summary>Shoots the unshot rewards in turn while the arrows last.</summary>
		[Action("casino:luckyBatchOpen")]
		void LuckyBatchOpen(JObject param, JObject reply)
		{
			LuckyState();
			JArray changed = new JArray();
			foreach (JObject reward in _luckyBoard.Cast<JObject>().ToArray())
			{
				if ((int)reward["opened_step"] == 0 && !LuckyShoot((int)reward["index"], changed))
					break;
			}
			reply["payload"] = LuckyState();
			reply["data"] = new JObject { { "consumables", changed } };
		}
	}
}
