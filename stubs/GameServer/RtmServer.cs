// Stand-in for the RTM chat server, served by the game-server stand-in under /rtm/. It keeps users'
// sessions, groups, undelivered messages and the message history in memory. A call is
// <call>?uid=<uid>&session=<key>&... with a message's text (or, for auth, the token) as the body,
// or gate?uid=<uid>&session=<key> with a binary Thrift request as the body (RtmGate reads it);
// every answer is a JSON object {"ok": true, ...} or {"ok": false, "code", "reason"}.
//   auth                                    token as body -> session
//   bye                                     ends the session
//   poll                                    -> msgs: what was sent to the user since the last poll
//   send?to=&mtype=&mid=                    one-to-one message -> mtime
//   sendgroup?gid=&mtype=&mid=              message to the group's other members -> mtime
//   broadcastgroup?gid=&mtype=&mid=         broadcast to the group's other members -> mtime
//   join?gid=, leave?gid=                   -> members (the group's member count)
//   online?uids=1,2                         -> uids: those of them online
//   history?kind=&id=&num=&offset=[&mtype=] -> num, msgs: newest first; kind inbox (sent to user id),
//                                              group (of group id) or p2p (between the caller and id)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public sealed class RtmServer
	{
		// Refusal codes; the client tells 401 (token refused) and 409 (session taken over) apart.
		const int BadRequest = 400;
		const int TokenRefused = 401;
		const int NoSession = 403;
		const int UnknownCall = 404;
		const int Kicked = 409;

		/// <summary>A user counts as online while its last call is at most this old; clients poll every second.</summary>
		static readonly TimeSpan OnlineTime = TimeSpan.FromSeconds(10);

		class Message
		{
			public string Kind;
			public long From;
			public long To;
			public long Group;
			public int Mtype;
			public long Mid;
			public string Body;
			public long Mtime;
		}

		class Session
		{
			public string Key;
			public DateTime LastCall;
		}

		readonly Func<long, string, bool> _checkToken;
		readonly Dictionary<long, Session> _sessions = new Dictionary<long, Session>();
		readonly Dictionary<long, List<Message>> _undelivered = new Dictionary<long, List<Message>>();
		readonly Dictionary<long, HashSet<long>> _groups = new Dictionary<long, HashSet<long>>();
		readonly List<Message> _history = new List<Message>();

		/// <summary>checkToken(uid, token) tells whether token is the chat token the game server gave uid.</summary>
		public RtmServer(Func<long, string, bool> checkToken)
		{
			_checkToken = checkToken;
		}

		/// <summary>Answers one request; subPath is the call, the part of the path after /rtm/.</summary>
		public void Handle(HttpListenerContext ctx, string subPath)
		{
			string body;
			NameValueCollection query = new NameValueCollection(ctx.Request.QueryString);
			if (subPath == "gate")
			{
				MemoryStream request = new MemoryStream();
				ctx.Request.InputStream.CopyTo(request);
				subPath = RtmGate.Read(request.ToArray(), query, out body);
			}
			else
			{
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
			}
			JObject reply;
			lock (_sessions)
			{
				reply = Answer(subPath, query, body);
			}
			Server.ReplyJson(ctx, reply);
		}

		JObject Answer(string call, NameValueCollection query, string body)
		{
			long uid;
			if (!long.TryParse(query["uid"], out uid))
			{
				return Refuse(BadRequest, "uid missing");
			}
			if (call == "auth")
			{
				if (body.Length == 0 || !_checkToken(uid, body))
				{
					return Refuse(TokenRefused, "token refused");
				}
				// A new login takes the user's session over; the older one's next call is refused as kicked.
				Session session = new Session { Key = Guid.NewGuid().ToString("N"), LastCall = DateTime.UtcNow };
				_sessions[uid] = session;
				return Ok(new JObject { { "session", session.Key } });
			}

			Session current;
			if (!_sessions.TryGetValue(uid, out current))
			{
				return Refuse(NoSession, "not logged in");
			}
			if (current.Key != query["session"])
			{
				return Refuse(Kicked, "logged in elsewhere");
			}
			current.LastCall = DateTime.UtcNow;

			switch (call)
			{
				case "bye":
					_sessions.Remove(uid);
					return Ok(new JObject());
				case "poll":
					return Ok(new JObject { { "msgs", new JArray(TakeUndelivered(uid).Select(m => ToJson(m))) } });
				case "send":
					return Ok(new JObject { { "mtime", Store(uid, "p2p", long.Parse(query["to"]), 0, query, body) } });
				case "sendgroup":
					return Ok(new JObject { { "mtime", Store(uid, "group", 0, long.Parse(query["gid"]), query, body) } });
				case "broadcastgroup":
					return Ok(new JObject { { "mtime", Store(uid, "broadcast", 0, long.Parse(query["gid"]), query, body) } });
				case "join":
					return Ok(new JObject { { "members", Join(uid, long.Parse(query["gid"]), true) } });
				case "leave":
					return Ok(new JObject { { "members", Join(uid, long.Parse(query["gid"]), false) } });
				case "online":
					return Ok(new JObject { { "uids", new JArray(Online(query["uids"])) } });
				case "history":
					List<Message> msgs = History(uid, query).ToList();
					return Ok(new JObject { { "num", msgs.Count }, { "msgs", new JArray(msgs.Select(m => ToJson(m))) } });
				default:
					return Refuse(UnknownCall, "unknown call " + call);
			}
		}

		/// <summary>Keeps the message and queues it for its receivers; returns its time.</summary>
		long Store(long from, string kind, long to, long group, NameValueCollection query, string body)
		{
			Message m = new Message
			{
				Kind = kind,
				From = from,
				To = to,
				Group = group,
				Mtype = int.Parse(query["mtype"]),
				Mid = long.Parse(query["mid"]),
				Body = body,
				Mtime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
			};
			_history.Add(m);
			if (kind == "p2p")
			{
				Undelivered(to).Add(m);
			}
			else
			{
				HashSet<long> members;
				if (_groups.TryGetValue(group, out members))
				{
					foreach (long member in members.Where(u => u != from))
					{
						Undelivered(member).Add(m);
					}
				}
			}
			return m.Mtime;
		}

		List<Message> Undelivered(long uid)
		{
			List<Message> list;
			if (!_undelivered.TryGetValue(uid, out list))
			{
				list = new List<Message>();
				_undelivered[uid] = list;
			}
			return list;
		}

		List<Message> TakeUndelivered(long uid)
		{
			List<Message> list = Undelivered(uid);
			_undelivered.Remove(uid);
			return list;
		}

		int Join(long uid, long group, bool join)
		{
			HashSet<long> members;
			if (!_groups.TryGetValue(group, out members))
			{
				members = new HashSet<long>();
				_groups[group] = members;
			}
			if (join)
			{
				members.Add(uid);
			}
			else
			{
				members.Remove(uid);
			}
			return members.Count;
		}

		IEnumerable<long> Online(string uids)
		{
			DateTime since = DateTime.UtcNow - OnlineTime;
			foreach (string text in uids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				long uid = long.Parse(text);
				Session session;
				if (_sessions.TryGetValue(uid, out session) && session.LastCall >= since)
				{
					yield return uid;
				}
			}
		}

		IEnumerable<Message> History(long uid, NameValueCollection query)
		{
			string kind = query["kind"];
			long id = long.Parse(query["id"]);
			IEnumerable<Message> msgs;
			if (kind == "inbox")
			{
				msgs = _history.Where(m => m.Kind == "p2p" && m.To == id);
			}
			else if (kind == "group")
			{
				msgs = _history.Where(m => m.Kind != "p2p" && m.Group == id);
			}
			else
			{
				msgs = _history.Where(m => m.Kind == "p2p" && (m.From == uid && m.To == id || m.From == id && m.To == uid));
			}
			if (query["mtype"] != null)
			{
				int mtype = int.Parse(query["mtype"]);
				msgs = msgs.Where(m => m.Mtype == mtype);
			}
			return msgs.Reverse().Skip(int.Parse(query["offset"])).Take(int.Parse(query["num"]));
		}

		static JObject ToJson(Message m)
		{
			return new JObject
			{
				{ "kind", m.Kind },
				{ "from", m.From },
				{ "group", m.Group },
				{ "mtype", m.Mtype },
				{ "mid", m.Mid },
				{ "body", m.Body },
				{ "mtime", m.Mtime }
			};
		}

		static JObject Ok(JObject reply)
		{
			reply.AddFirst(new JProperty("ok", true));
			return reply;
		}

		static JObject Refuse(int code, string reason)
		{
			return new JObject { { "ok", false }, { "code", code }, { "reason", reason } };
		}
	}
}
