// Stand-in for the game server's alliance trade and gift chest calls: a member's request for a
// resource (a trade job and the alliance's trade row), the resources the player sends a member
// ("Alliance:sendTradeHelp", our reading: the client names no call for it), and the gift chests a
// player sends to the alliance's vault and the members open from it, kept in memory like the rest
// of the player's data.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>How long a trade request stays open, and a chest in the vault, in seconds.</summary>
		const long TradeHelpTime = 8 * 3600;
		const long VaultChestTime = 24 * 3600;

		long _lastJobId;

		/// <summary>The chests in the alliance's vault, not yet opened by the player.</summary>
		readonly JArray _vault = new JArray();

		static long NowSeconds()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>The player's table of that name, made empty when the player has no rows of it.</summary>
		JArray Table(string name)
		{
			JArray table = _init["data"][name] as JArray;
			if (table == null)
				_init["data"][name] = table = new JArray();
			return table;
		}

		/// <summary>
		/// A request of the player's alliance for a resource ("class"): a trade job that ends when the
		/// request does, and the alliance's trade row; the reply names the job.
		/// </summary>
		[Action("Alliance:askForTradeHelp")]
		void AskForTradeHelp(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			JObject user = Row("user", "uid", uid);
			long allianceId = user["alliance_id"] != null ? (long)user["alliance_id"] : 0;
			if (allianceId == 0)
			{
				reply["ok"] = 0;
				reply["msg"] = "not in an alliance";
				return;
			}
			long now = NowSeconds();
			JObject job = new JObject
			{
				{ "job_id", ++_lastJobId }, { "uid", uid }, { "event", 45 }, { "start_time", now },
				{ "end_time", now + TradeHelpTime }, { "data", new JObject { { "class", param["class"] } } }
			};
			JObject trade = new JObject
			{
				{ "alliance_id", allianceId }, { "uid", uid }, { "job_id", _lastJobId },
				{ "resource_class", param["class"] }, { "expire_time", now + TradeHelpTime }
			};
			Table("jobs").Add(job);
			Table("alliance_trade").Add(trade);
			reply["payload"] = new JObject { { "job_id", _lastJobId } };
			reply["data"] = new JObject { { "jobs", new JArray(job.DeepClone()) }, { "alliance_trade", new JArray(trade.DeepClone()) } };
		}

		/// <summary>
		/// The player sends a member (target_uid) the resources named in "resource" (food, wood, ore,
		/// silver to an amount): the player's city gives them up. Refused when the city does not hold
		/// them or the member is not of the player's alliance.
		/// </summary>
		[Action("Alliance:sendTradeHelp")]
		void SendTradeHelp(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			JObject user = Row("user", "uid", uid);
			JObject member = Row("alliance_member", "uid", (long)param["target_uid"]);
			JObject city = Row("city", "uid", uid);
			JObject held = city["resources"] as JObject ?? new JObject();
			JObject sent = param["resource"] as JObject ?? new JObject();
			if (member == null || (long)member["alliance_id"] != ((long?)user["alliance_id"] ?? 0) || (long)member["uid"] == uid)
			{
				reply["ok"] = 0;
				reply["msg"] = "not a member of the alliance";
				return;
			}
			if (sent.Count == 0 || sent.Properties().Any(r => (long)r.Value <= 0 || held[r.Name] == null || (long)held[r.Name] < (long)r.Value))
			{
				reply["ok"] = 0;
				reply["msg"] = "the city does not hold these resources";
				return;
			}
			foreach (JProperty resource in sent.Properties())
				held[resource.Name] = (long)held[resource.Name] - (long)resource.Value;
			city["resources"] = held;
			reply["data"] = new JObject { { "city", new JArray(city.DeepClone()) } };
		}

		/// <summary>
		/// The player sends a chest of theirs (chest_id) to the alliance: the chest is marked sent and
		/// goes into the vault, worth the gold its item's value says.
		/// </summary>
		[Action("TreasuryVault:sendUserTreasury")]
		void SendUserTreasury(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			JObject chest = Row("user_treasure_chest", "chest_id", (long)param["chest_id"]);
			if (chest == null || (long)chest["uid"] != uid || (long)chest["send_time"] != 0)
			{
				reply["ok"] = 0;
				reply["msg"] = "chest " + param["chest_id"] + " can't be sent";
				return;
			}
			long now = NowSeconds();
			chest["send_time"] = now;
			JToken item = Config("item.json")[(string)chest["config_id"]];
			_vault.Add(new JObject
			{
				{ "chest_id", chest["chest_id"] }, { "config_id", chest["config_id"] }, { "sender_uid", uid },
				{ "sender_uname", Row("user", "uid", uid)["name"] }, { "gold", item != null ? (long)item["value"] : 0 },
				{ "expire_time", now + VaultChestTime }
			});
			reply["data"] = new JObject { { "user_treasure_chest", new JArray(chest.DeepClone()) } };
		}

		[Action("TreasuryVault:getTreasuryVaultList")]
		void GetTreasuryVaultList(JObject param, JObject reply)
		{
			long now = NowSeconds();
			JArray list = new JArray();
			foreach (JToken chest in _vault)
			{
				if ((long)chest["expire_time"] > now)
					list.Add(chest.DeepClone());
			}
			reply["payload"] = new JObject { { "list", list } };
		}

		/// <summary>The player opens a chest of the vault (chest_id); it leaves the vault.</summary>
		[Action("TreasuryVault:claimTreasury")]
		void ClaimTreasury(JObject param, JObject reply)
		{
			foreach (JToken chest in _vault)
			{
				if ((long)chest["chest_id"] == (long)param["chest_id"])
				{
					chest.Remove();
					return;
				}
			}
			reply["ok"] = 0;
			reply["msg"] = "no chest " + param["chest_id"] + " in the vault";
		}
	}
}
