// Stand-in for the game server's timer chest: the player's chest row (table timer_chest) holds the
// gift it gives (item_id, count), when it opens next (update_time) and how long it takes to fill
// again (interval, seconds). Opening it once its time has come gives the gift and starts the wait.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject TimerChestGift()
		{
			JObject chest = (JObject)_init["data"]["timer_chest"][0];
			return new JObject { { (string)chest["item_id"], chest["count"] } };
		}

		[Action("Gift:getTimerChestInfo")]
		void TimerChestInfo(JObject param, JObject reply)
		{
			reply["payload"] = TimerChestGift();
		}

		[Action("Gift:openTimerChest")]
		void OpenTimerChest(JObject param, JObject reply)
		{
			JObject chest = (JObject)_init["data"]["timer_chest"][0];
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if ((long)chest["update_time"] > now)
			{
				Refuse(reply, "the chest is not ready");
				return;
			}
			chest["update_time"] = now + (long)chest["interval"];
			reply["payload"] = TimerChestGift();
			JObject changed = new JObject { { "timer_chest", new JArray(chest.DeepClone()) } };
			GiveItem(changed, (long)chest["item_id"], (long)chest["count"]);
			reply["data"] = changed;
		}
	}
}
