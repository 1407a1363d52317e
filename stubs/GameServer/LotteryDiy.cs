// Stand-in for the game server's custom lottery (casino:*), for the one player. The event, its rank
// pools, draw costs and free-draw rules and the player's top-up total are in data/lottery_diy.json;
// today's score is the player's daily_active points. "casino:lotteryPick" and "casino:lotteryOpen"
// are our reading (the client's LotteryDiyPayload names them): a pick of each rank's allowed count
// puts the picked rewards on the board, and a draw of a closed slot, for the step's cost of the
// spend item, gives it one of the rewards not yet won, at random. "casino:claim" (type 0: top-up
// draws, 1: the daily draws) gives spend items.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject _lottery;
		JArray _lotteryBoard = new JArray();
		readonly Random _lotteryRandom = new Random();

		JObject Lottery
		{
			get
			{
				if (_lottery == null)
				{
					_lottery = JObject.Parse(File.ReadAllText(Path.Combine(_data, "lottery_diy.json")));
					MoveTimes(_lottery);
				}
				return _lottery;
			}
		}

		long DailyScore()
		{
			JArray rows = Rows("daily_active");
			return rows.Count > 0 ? (long)rows[0]["point"] : 0;
		}

		/// <summary>The event as the client decodes it, with the board's slots keyed 1...</summary>
		JObject LotteryState()
		{
			JObject state = (JObject)Lottery.DeepClone();
			state["current_daily_score"] = DailyScore();
			JObject board = new JObject();
			for (int i = 0; i < _lotteryBoard.Count; i++)
				board[(i + 1).ToString()] = _lotteryBoard[i].DeepClone();
			// An empty list (not a table) clears the client's board.
			state["item_list"] = board.Count > 0 ? (JToken)board : new JArray();
			return state;
		}

		[Action("casino:getLotteryInfo")]
		void LotteryInfo(JObject param, JObject reply)
		{
			reply["payload"] = LotteryState();
		}

		[Action("casino:lotteryPick")]
		void LotteryPick(JObject param, JObject reply)
		{
			if (_lotteryBoard.Any(s => (int)s["is_open"] == 0))
			{
				Refuse(reply, "a draw round runs");
				return;
			}
			long[] ids = ((JArray)param["ids"] ?? new JArray()).Select(t => (long)t).ToArray();
			JArray picked = new JArray();
			for (int rank = 1; Lottery["rank" + rank] != null; rank++)
			{
				JToken pool = Lottery["rank" + rank];
				JToken[] chosen = pool["item_list"].Where(r => ids.Contains((long)r["id"])).ToArray();
				if (chosen.Length != (int)pool["limit"])
				{
					Refuse(reply, "rank " + rank + " takes " + pool["limit"]);
					return;
				}
				foreach (JToken row in chosen)
					picked.Add(row.DeepClone());
			}
			if (picked.Count != ids.Length || ids.Distinct().Count() != ids.Length)
			{
				Refuse(reply, "unknown or repeated reward");
				return;
			}
			_lotteryBoard = picked;
			foreach (JObject slot in _lotteryBoard)
			{
				slot["is_open"] = 0;
				slot["step"] = 0;
			}
			reply["payload"] = LotteryState();
		}

		[Action("casino:lotteryOpen")]
		void LotteryOpen(JObject param, JObject reply)
		{
			int index = (int?)param["index"] ?? 0;
			JObject slot = index >= 1 && index <= _lotteryBoard.Count ? (JObject)_lotteryBoard[index - 1] : null;
			int step = _lotteryBoard.Count(s => (int)s["is_open"] == 1) + 1;
			long cost = (long?)Lottery["spend_number"][step.ToString()] ?? 0;
			long spendItem = (long)Lottery["spend_item"];
			long held = (long?)Row("consumables", "item_id", spendItem)?["quantity"] ?? 0;
			if (slot == null || (int)slot["is_open"] == 1 || held < cost)
			{
				Refuse(reply, "cannot draw slot " + index);
				return;
			}
			// The slot gets a reward drawn from those not yet won.
			JObject[] closed = _lotteryBoard.Cast<JObject>().Where(s => (int)s["is_open"] == 0).ToArray();
			JObject drawn = closed[_lotteryRandom.Next(closed.Length)];
			_lotteryBoard[_lotteryBoard.IndexOf(drawn)] = slot.DeepClone();
			_lotteryBoard[index - 1] = slot = drawn;
			JArray changed = new JArray(AddItem(spendItem, -cost).DeepClone());
			changed.Add(AddItem((long)slot["item_id"], (long)slot["number"]).DeepClone());
			slot["is_open"] = 1;
			slot["step"] = step;
			reply["payload"] = LotteryState();
			reply["data"] = new JObject { { "consumables", changed } };
		}

		[Action("casino:claim")]
		void LotteryClaim(JObject param, JObject reply)
		{
			JObject lottery = Lottery;
			long count;
			if ((int?)param["type"] == 0)
			{
				long gold = (long)lottery["get_item_gold"];
				count = gold > 0 ? (long)lottery["current_gold"] / gold * (long)lottery["get_item_gold_number"] - (long)lottery["gold_claim_number"] : 0;
				if (count > 0)
					lottery["gold_claim_number"] = (long)lottery["gold_claim_number"] + count;
			}
			else
			{
				bool can = (int)lottery["daily_is_claim"] == 0 && DailyScore() >= (long)lottery["get_item_daily_score"];
				count = can ? (long)lottery["get_item_daily_number"] : 0;
				if (can)
					lottery["daily_is_claim"] = 1;
			}
			if (count <= 0)
			{
				Refuse(reply, "no free draw to claim");
				return;
			}
			JObject item = AddItem((long)lottery["spend_item"], count);
			reply["payload"] = LotteryState();
			reply["data"] = new JObject { { "consumables", new JArray(item.DeepClone()) } };
		}
	}
}
