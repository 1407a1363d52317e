// Part of the game-server stand-in (see Program.cs): a parliament hero card used from the bag
// ("Legend:openHeroCard", as HeroCardUse sends it) is spent and gives the hero that the card's
// param_1 names: a card of that hero for the player, made when the player had none (is_new). The
// reply's payload lists the heroes given ("heroes": hero_id, is_new), its data the changed rows.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Legend:openHeroCard")]
		void OpenHeroCard(JObject param, JObject reply)
		{
			long id = (long)param["item_id"];
			JObject held = Row("consumables", "item_id", id);
			JToken item = Config("item.json")[id.ToString()];
			if (held == null || (long)held["quantity"] < 1 || item == null || (string)item["type"] != "parliament_hero_card")
			{
				Refuse(reply, "no hero card " + id + " is held");
				return;
			}
			held["quantity"] = (long)held["quantity"] - 1;
			long uid = (long)_player["uid"];
			long hero = (long)item["param_1"];
			JArray cards = Rows("legend_card");
			bool isNew = !cards.Any(c => (long)c["uid"] == uid && (long)c["legend_id"] == hero);
			JObject changed = new JObject { { "consumables", new JArray(held.DeepClone()) } };
			if (isNew)
			{
				JObject card = new JObject
				{
					{ "card_id", cards.Select(c => (long)c["card_id"]).DefaultIfEmpty(0).Max() + 1 },
					{ "uid", uid }, { "legend_id", hero }, { "score", 0 }, { "position_assigned", 0 }
				};
				cards.Add(card);
				changed["legend_card"] = new JArray(card.DeepClone());
			}
			reply["payload"] = new JObject { { "heroes", new JArray(new JObject { { "hero_id", hero }, { "is_new", isNew ? 1 : 0 } }) } };
			reply["data"] = changed;
		}
	}
}
