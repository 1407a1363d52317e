// Stand-in for the game server's Merlin tower and trials calls, for the one player: the state
// (data/merlin.json: the tower, its battle log and the trials) is kept in memory.
// "MagicTower:getUserInfo", "MagicTower:getBattleLog", "MerlinTrials:attack" and
// "MerlinTrials:collectChest" are our reading: the client names no call for them. The battles of a
// trial group (config merlin_trials_main) are fought in order; a march with troops beats the
// battle it may attack.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject _merlin;

		JObject Merlin
		{
			get
			{
				if (_merlin == null)
					_merlin = JObject.Parse(File.ReadAllText(Path.Combine(_data, "merlin.json")));
				return _merlin;
			}
		}

		JArray Trials(string key)
		{
			return (JArray)Merlin["trials"][key];
		}

		[Action("MagicTower:getUserInfo")]
		void MerlinInfo(JObject param, JObject reply)
		{
			reply["payload"] = new JObject { { "tower", Merlin["tower"].DeepClone() }, { "trials", Merlin["trials"].DeepClone() } };
		}

		const int TowerLogPage = 10;

		/// <summary>A page (from 1) of the tower's fights, newest first.</summary>
		[Action("MagicTower:getBattleLog")]
		void TowerBattleLog(JObject param, JObject reply)
		{
			JArray logs = (JArray)Merlin["battle_log"];
			int page = Math.Max(1, (int?)param["page"] ?? 1);
			JArray list = new JArray(logs.Reverse().Skip((page - 1) * TowerLogPage).Take(TowerLogPage).Select(l => l.DeepClone()));
			reply["payload"] = new JObject { { "logs", list }, { "page_count", (logs.Count + TowerLogPage - 1) / TowerLogPage } };
		}

		/// <summary>A battle may be attacked when it is not beaten and the one before it in its group is.</summary>
		bool CanAttack(long battleId)
		{
			JObject battles = Config("merlin_trials_main.json");
			JToken battle = battles[battleId.ToString()];
			if (battle == null || Trials("defeated").Any(id => (long)id == battleId))
				return false;
			long before = battles.Properties().Select(p => long.Parse(p.Name))
				.Where(id => id < battleId && (string)battles[id.ToString()]["trial_id"] == (string)battle["trial_id"])
				.DefaultIfEmpty(0).Max();
			return before == 0 || Trials("defeated").Any(id => (long)id == before);
		}

		[Action("MerlinTrials:attack")]
		void AttackTrial(JObject param, JObject reply)
		{
			long battleId = (long)param["battle_id"];
			JObject troops = param["troops"] as JObject;
			long sent = troops == null ? 0 : troops.Properties().Sum(p => (long)p.Value);
			if (sent <= 0 || !CanAttack(battleId))
			{
				reply["ok"] = 0;
				reply["msg"] = "battle " + battleId + " cannot be attacked";
				return;
			}
			Trials("defeated").Add(battleId);
			reply["payload"] = new JObject { { "battle_id", battleId }, { "win", true }, { "trials", Merlin["trials"].DeepClone() } };
		}

		[Action("MerlinTrials:collectChest")]
		void CollectTrialChest(JObject param, JObject reply)
		{
			long battleId = (long)param["battle_id"];
			if (!Trials("defeated").Any(id => (long)id == battleId) || Trials("claimed_chests").Any(id => (long)id == battleId))
			{
				reply["ok"] = 0;
				reply["msg"] = "chest " + battleId + " cannot be claimed";
				return;
			}
			Trials("claimed_chests").Add(battleId);
			reply["payload"] = new JObject { { "trials", Merlin["trials"].DeepClone() } };
		}
	}
}
