// Stand-in for the game server's royal gifts: the king of the player's kingdom (its wonder row's
// king_uid) sends royal packages (config wonder_package) to players, each package up to its
// max_number; the log of sent gifts, by send time, is kept in memory.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		readonly JObject _kingGiftLog = new JObject();

		[Action("wonder:loadKingGiftLog")]
		void KingGiftLog(JObject param, JObject reply)
		{
			reply["payload"] = _kingGiftLog.DeepClone();
		}

		[Action("wonder:sendKingGiftPackage")]
		void SendKingGift(JObject param, JObject reply)
		{
			JObject user = User();
			long packageId = (long)param["package_id"];
			long target = (long)param["target_uid"];
			string config = Path.Combine(_data, "files", "configs", "wonder_package.json");
			JToken package = File.Exists(config) ? JObject.Parse(File.ReadAllText(config))[packageId.ToString()] : null;
			bool king = PlayerTable("wonder").Cast<JObject>().Any(w => (long?)w["king_uid"] == (long)user["uid"]);
			long sent = _kingGiftLog.Properties().Count(p => (long)p.Value["package_id"] == packageId);
			JObject receiver = Find((JArray)Kingdom["user"], "uid", target);
			if (!king || package == null || receiver == null || sent >= (long)package["max_number"])
			{
				reply["ok"] = 0;
				reply["msg"] = "cannot send package " + packageId;
				return;
			}
			long time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			while (_kingGiftLog[time.ToString()] != null)
				time++;
			_kingGiftLog[time.ToString()] = new JObject { { "sender_name", user["name"] }, { "receiver_name", receiver["name"] }, { "package_id", packageId } };
		}
	}
}
