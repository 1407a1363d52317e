// Stand-in for the game server's anniversary sale tokens: the gold the player has topped up
// (pay_gold) and the tokens taken (have_to_receive) start as data/api/anniversary.getPackageInfo.json
// keeps them. Each anniversary_get_item_gold of gold earns anniversary_get_item_number tokens (the
// item whose key game_config's anniversary_get_item names); a claim (anniversary:claim) gives the
// tokens earned and not yet taken.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject _anniversary;

		JObject Anniversary
		{
			get { return _anniversary ?? (_anniversary = (JObject)KeptAnswer("anniversary.getPackageInfo.json")["payload"]); }
		}

		[Action("anniversary:getPackageInfo")]
		void AnniversaryPackageInfo(JObject param, JObject reply)
		{
			reply["payload"] = Anniversary.DeepClone();
		}

		[Action("anniversary:claim")]
		void AnniversaryClaim(JObject param, JObject reply)
		{
			long earned = (long)Anniversary["pay_gold"] / GameConfigValue("anniversary_get_item_gold") * GameConfigValue("anniversary_get_item_number");
			long tokens = earned - (long)Anniversary["have_to_receive"];
			if (tokens <= 0)
			{
				Refuse(reply, "no tokens to claim");
				return;
			}
			JObject changed = new JObject();
			GiveItem(changed, ItemId((string)GameConfig("anniversary_get_item")), tokens);
			Anniversary["have_to_receive"] = earned;
			reply["payload"] = Anniversary.DeepClone();
			reply["data"] = changed;
		}
	}
}
