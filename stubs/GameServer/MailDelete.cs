// Part of the game-server stand-in (see MailRead.cs): a mail deleted (Mail:deleteMail) leaves the
// player's mailbox.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Mail:deleteMail")]
		void DeleteMail(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			long[] ids = ((JArray)param["mail_ids"]).Select(id => (long)id).ToArray();
			_mails.RemoveAll(m => (long)m["uid"] == uid && ids.Contains((long)m["mail_id"]));
		}
	}
}
