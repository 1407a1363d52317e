// Part of the game-server stand-in (see Program.cs): the player's mailbox starts with the mails of
// data/mails.json (one of each kind the client shows in its own popup: system notices, an update,
// rewards, alliance and battle reports), their times moved on as the tables' are. A mail read
// (Mail:tagRead) stays read, and a mail's attachment claimed (Mail:gainAttachment,
// Mail:batchGainAttachment) stays claimed.
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>Puts the mails of data/mails.json first in the mailbox, their ids before any sent.</summary>
		void LoadMails()
		{
			JArray mails = JArray.Parse(File.ReadAllText(Path.Combine(_data, "mails.json")));
			MoveTimes(mails);
			foreach (JObject mail in mails)
				_mails.Add(mail);
		}

		/// <summary>The player's mails of mail_ids become read (status 1).</summary>
		[Action("Mail:tagRead")]
		void TagRead(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			foreach (JToken id in (JArray)param["mail_ids"])
			{
				JObject mail = _mails.Find(m => (long)m["mail_id"] == (long)id && (long)m["uid"] == uid);
				if (mail != null)
					mail["status"] = 1;
			}
		}

		/// <summary>The attachments of the player's mails of mail_ids become claimed (status 2).</summary>
		[Action("Mail:batchGainAttachment")]
		void BatchGainAttachment(JObject param, JObject reply)
		{
			foreach (JToken id in (JArray)param["mail_ids"])
				GainAttachment((long)id);
		}

		/// <summary>The attachment of the player's mail of mail_id becomes claimed (status 2).</summary>
		[Action("Mail:gainAttachment")]
		void GainAttachment(JObject param, JObject reply)
		{
			GainAttachment((long)param["mail_id"]);
		}

		void GainAttachment(long id)
		{
			long uid = (long)_player["uid"];
			JObject mail = _mails.Find(m => (long)m["mail_id"] == id && (long)m["uid"] == uid);
			if (mail != null && mail["attachment_status"] != null)
				mail["attachment_status"] = 2;
		}
	}
}
