// Stand-in for the game server's calls behind the settings' account screens, for the one player:
// gift codes (data/gift_codes.json: code to its reward item and count), each of which the player
// can exchange once; the exchanged codes are kept in memory.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		readonly HashSet<string> _exchangedCodes = new HashSet<string>();

		/// <summary>The gift of a code the player has not exchanged yet; null (and a refusal) else.</summary>
		JObject GiftOfCode(JObject param, JObject reply)
		{
			string code = (string)param["code"] ?? string.Empty;
			JObject gift = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(_data, "gift_codes.json")))[code];
			if (gift == null || _exchangedCodes.Contains(code))
			{
				reply["ok"] = 0;
				reply["msg"] = "gift code " + code + " is not valid";
				return null;
			}
			return gift;
		}

		[Action("Gift:checkSecretGift")]
		void CheckGiftCode(JObject param, JObject reply)
		{
			JObject gift = GiftOfCode(param, reply);
			if (gift != null)
				reply["payload"] = gift;
		}

		/// <summary>The code's reward items go to the bag; the reply's data holds the changed row.</summary>
		[Action("Gift:acceptSecretGift")]
		void AcceptGiftCode(JObject param, JObject reply)
		{
			JObject gift = GiftOfCode(param, reply);
			if (gift == null)
				return;
			_exchangedCodes.Add((string)param["code"]);
			long itemId = (long)gift["reward_id"];
			JObject item = Row("consumables", "item_id", itemId);
			if (item == null)
			{
				item = new JObject { { "item_id", itemId }, { "quantity", 0 } };
				((JArray)_init["data"]["consumables"]).Add(item);
			}
			item["quantity"] = (long)item["quantity"] + (long)gift["reward_count"];
			reply["payload"] = gift;
			reply["data"] = new JObject { { "consumables", new JArray(item.DeepClone()) } };
		}
	}
}
