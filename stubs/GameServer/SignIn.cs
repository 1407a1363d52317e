// Stand-in for the game server's daily sign-in (Player:signIn): once a server day, it counts the
// day on the player's streak (a day missed starts it again), gives the items of that day's drop
// (configs sign_in and drop_main) and sends the user and bag rows back; the payload holds the
// items given, item id to count, as the sign-in popup reads them.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Player:signIn")]
		void SignIn(JObject param, JObject reply)
		{
			JObject user = User();
			long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
			long last = (long)user["sign_in_time"] / 86400;
			if (last == today)
			{
				Refuse(reply, "signed in today");
				return;
			}
			int days = (last == today - 1 ? (int)user["sign_in_days"] : 0) + 1;
			user["sign_in_days"] = days;
			user["sign_in_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JToken day = Config("sign_in.json").Properties().Select(p => p.Value).FirstOrDefault(r => (int)r["times"] == days);
			JObject items = new JObject();
			JObject changed = new JObject { { "user", new JArray(user.DeepClone()) } };
			foreach (JToken drop in Config("drop_main.json").Properties().Select(p => p.Value).Where(r => day != null && (string)r["drop_id"] == (string)day["drop_id"]))
			{
				items[(string)drop["item_id"]] = (long)drop["min_value"];
				GiveItem(changed, (long)drop["item_id"], (long)drop["min_value"]);
			}
			reply["payload"] = items;
			reply["data"] = changed;
		}
	}
}
