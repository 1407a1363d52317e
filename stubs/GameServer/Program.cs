// Stand-in for the game's servers, for one player on this machine: the gate server (the manifest),
// the config, bundle and translation CDNs (files) and the game API server (call init and the
// "Class:method" calls). It answers from the files of its data folder; the player's data (the init
// reply's tables: data/init.json's payload, and one file a table under data/tables/) is kept in
// memory and changed by the calls that change it. A call that changes it is a method of Server
// marked [Action("Class:method")] (any file of this folder may add one). Usage: GameServer <port>
// [data folder]; it listens on http://127.0.0.1:<port>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer <port> [data folder]");
				return 2;
			}
			string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			Server server = new Server("http://127.0.0.1:" + port + "/", Path.GetFullPath(data));
			server.Run();
			return 0;
		}
	}

	/// <summary>Marks a method of Server, (JObject params, JObject reply), as the answer to a call.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	class ActionAttribute : Attribute
	{
		public readonly string Name;

		public ActionAttribute(string name)
		{
			Name = name;
		}
	}

	partial class Server
	{
		readonly string _prefix;
		readonly string _data;
		readonly JObject _player;
		readonly JObject _init;
		int _orders;

		/// <summary>Every mail sent, to whoever it went.</summary>
		readonly List<JObject> _mails = new List<JObject>();
		readonly RtmServer _rtm;

		/// <summary>The [Action] methods by their call, in lower case (actions come in either case).</summary>
		readonly Dictionary<string, Action<JObject, JObject>> _actions = new Dictionary<string, Action<JObject, JObject>>();

		/// <summary>Every API call the client made, in order.</summary>
		readonly JArray _received = new JArray();

		public Server(string prefix, string data)
		{
			_prefix = prefix;
			_data = data;
			_player = JObject.Parse(File.ReadAllText(Path.Combine(data, "player.json")));
			_init = JObject.Parse(File.ReadAllText(Path.Combine(data, "init.json")));
			JObject tables = new JObject();
			foreach (string file in Directory.GetFiles(Path.Combine(data, "tables"), "*.json").OrderBy(f => f, StringComparer.Ordinal))
				tables[Path.GetFileNameWithoutExtension(file)] = JArray.Parse(File.ReadAllText(file));
			MoveTimes(tables);
			_init["data"] = tables;
			LoadMails();
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				foreach (ActionAttribute action in method.GetCustomAttributes(typeof(ActionAttribute), false))
					_actions[action.Name.ToLowerInvariant()] = (Action<JObject, JObject>)Delegate.CreateDelegate(typeof(Action<JObject, JObject>), this, method);
			}
			_rtm = new RtmServer((uid, token) => uid == (long)_player["uid"] && token == (string)_player["chat_token"]);
		}

		public void Run()
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(_prefix);
			listener.Start();
			Console.WriteLine("GameServer: listening on " + _prefix + ", data in " + _data);
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + context.Request.Url + ": " + e);
					Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			if (path.StartsWith("/rtm/"))
			{
				_rtm.Handle(context, path.Substring("/rtm/".Length));
				return;
			}
			Console.WriteLine("GameServer: " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);

			if (path == "/gateway")
			{
				// The manifest names this server's own addresses as {server}; the config version is that
				// of the config files as they are, so a client that holds older ones loads them again.
				JObject manifest = JObject.Parse(File.ReadAllText(Path.Combine(_data, "gateway.json")).Replace("{server}", _prefix));
				manifest["config_version"] = Version(ConfigVersions().ToString(Formatting.None));
				ReplyJson(context, manifest);
			}
			else if ((path == "/api" || path == "/api/") && context.Request.HttpMethod == "POST")
			{
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				ReplyJson(context, Call(JObject.Parse(body)));
			}
			else if (path.StartsWith("/payment/") || path.StartsWith("/callback/"))
			{
				HandlePayment(context, path);
			}
			else if (path == "/received")
			{
				lock (_received)
					ReplyJson(context, _received);
			}
			else
			{
				ServeFile(context, path);
			}
		}

		/// <summary>One API call: {class, method, params, token} in, {ok, time, payload, data, msg} out.</summary>
		JObject Call(JObject request)
		{
			string cls = (string)request["class"] ?? string.Empty;
			string method = (string)request["method"] ?? string.Empty;
			string action = cls + ":" + method;
			lock (_received)
			{
				_received.Add(new JObject
				{
					{ "action", action },
					{ "params", request["params"] },
					{ "token", request["token"] },
					{ "time", Now() }
				});
			}

			JObject reply = new JObject { { "ok", 1 }, { "time", Now() }, { "payload", new JObject() }, { "data", null }, { "msg", string.Empty } };
			if (action == "call:init")
			{
				JObject payload = (JObject)_init["payload"].DeepClone();
				long uid = (long)_player["uid"];
				payload["token"] = Jwt(new JObject { { "uid", uid } }, (string)_player["jwt_secret"]);
				payload["chat_token"] = _player["chat_token"];
				reply["payload"] = payload;
				reply["data"] = _init["data"].DeepClone();
				return reply;
			}
			Action<JObject, JObject> answer;
			if (_actions.TryGetValue(action.ToLowerInvariant(), out answer))
			{
				answer((JObject)request["params"] ?? new JObject(), reply);
				return reply;
			}

			// Answers kept for an action in data/api/<Class>.<method>.json: any of ok, payload, data, msg.
			string file = FindFile(Path.Combine(_data, "api"), cls + "." + method + ".json");
			if (file != null)
			{
				foreach (KeyValuePair<string, JToken> field in JObject.Parse(File.ReadAllText(file)))
					reply[field.Key] = field.Value;
			}
			return reply;
		}

		[Action("player:validateAndCreateOrder")]
		void CreateOrder(JObject param, JObject reply)
		{
			// Every package can be bought: a new order for the store purchase that follows.
			reply["payload"] = new JObject { { "can_buy", 1 }, { "order_id", "order-" + ++_orders } };
		}

		[Action("Mail:sendMail")]
		void SendMail(JObject param, JObject reply)
		{
			reply["payload"] = SendMail(param);
		}

		[Action("Mail:getList")]
		void GetMails(JObject param, JObject reply)
		{
			reply["payload"] = GetMails(param);
		}

		/// <summary>
		/// A reached achievement (status 1) becomes claimed (2) and its reward items go to the bag;
		/// the reply's data holds the changed rows.
		/// </summary>
		[Action("Achievement:collectReward")]
		void CollectAchievement(JObject param, JObject reply)
		{
			long id = (long)param["achievement_id"];
			JObject row = Row("achievement", "achievement_id", id);
			if (row == null || (int)row["status"] != 1)
			{
				reply["ok"] = 0;
				reply["msg"] = "achievement " + id + " is not reached";
				return;
			}
			row["status"] = 2;
			JObject changed = new JObject { { "achievement", new JArray(row.DeepClone()) } };
			JToken config = Config("achievement.json")[id.ToString()];
			long itemId = (long)config["item_id"];
			if (itemId > 0)
			{
				JObject item = Row("consumables", "item_id", itemId);
				if (item == null)
				{
					item = new JObject { { "item_id", itemId }, { "quantity", 0 } };
					((JArray)_init["data"]["consumables"]).Add(item);
				}
				item["quantity"] = (long)item["quantity"] + (long)config["item_count"];
				changed["consumables"] = new JArray(item.DeepClone());
			}
			reply["data"] = changed;
		}

		/// <summary>
		/// A player's message to each of to_uids (category 0, messages); the reply lists the new mails
		/// that reached the sender's own inbox.
		/// </summary>
		JArray SendMail(JObject param)
		{
			long uid = (long)_player["uid"];
			JArray own = new JArray();
			foreach (JToken to in (JArray)param["to_uids"])
			{
				JObject mail = new JObject
				{
					{ "mail_id", _mails.Count == 0 ? 1 : _mails.Max(m => (long)m["mail_id"]) + 1 }, { "uid", (long)to }, { "from_uid", uid },
					{ "category", 0 }, { "type", 0 }, { "status", 0 },
					{ "ctime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "text", param["text"] }
				};
				_mails.Add(mail);
				if ((long)to == uid)
					own.Add(mail.DeepClone());
			}
			return own;
		}

		/// <summary>
		/// A page of the player's mails of a category, newest first, below last_mail_id (0: from the
		/// newest); last_mail_id of the reply is the lowest id listed.
		/// </summary>
		JObject GetMails(JObject param)
		{
			long uid = (long)_player["uid"];
			long below = (long)param["last_mail_id"];
			JArray list = new JArray();
			long lowest = below;
			for (int i = _mails.Count - 1; i >= 0; i--)
			{
				JObject mail = _mails[i];
				long id = (long)mail["mail_id"];
				if ((long)mail["uid"] == uid && (int)mail["category"] == (int)param["category"] && (below == 0 || id < below))
				{
					list.Add(mail.DeepClone());
					lowest = id;
				}
			}
			return new JObject { { "list", list }, { "last_mail_id", lowest } };
		}

		/// <summary>A config file of the config CDN's folder, e.g. "item.json".</summary>
		JObject Config(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(_data, "files", "configs", name)));
		}

		/// <summary>The answer kept for a call in data/api/, e.g. "AC.loadTrack.json".</summary>
		JObject KeptAnswer(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(_data, "api", name)));
		}

		/// <summary>The internal id of the item whose key (item.json's id) that is; 0 if none is.</summary>
		long ItemId(string key)
		{
			JProperty item = Config("item.json").Properties().FirstOrDefault(p => (string)p.Value["id"] == key);
			return item != null ? long.Parse(item.Name) : 0;
		}

		/// <summary>The player's row of a table whose key column holds id; null if there is none.</summary>
		JObject Row(string table, string key, long id)
		{
			foreach (JObject row in (JArray)_init["data"][table])
			{
				if ((long)row[key] == id)
					return row;
			}
			return null;
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		/// <summary>A token signed with HMAC-SHA256 (HS256), as the client's token check reads it.</summary>
		static string Jwt(JObject claims, string secret)
		{
			string header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
			string body = Base64Url(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
			{
				byte[] signature = hmac.ComputeHash(Encoding.UTF8.GetBytes(header + "." + body));
				return header + "." + body + "." + Base64Url(signature);
			}
		}

		static string Base64Url(byte[] bytes)
		{
			return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>A file of the folder whose name matches, ignoring case (actions come in either case).</summary>
		static string FindFile(string folder, string name)
		{
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder))
			{
				if (string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase))
					return file;
			}
			return null;
		}

		/// <summary>Each config file of the config folder with a hash of its content as its version.</summary>
		JObject ConfigVersions()
		{
			JObject versions = new JObject();
			foreach (string config in Directory.GetFiles(Path.Combine(_data, "files", "configs"), "*.json").OrderBy(f => f, StringComparer.Ordinal))
				versions[Path.GetFileName(config)] = Version(File.ReadAllText(config));
			return versions;
		}

		static string Version(string content)
		{
			using (MD5 md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(content))).Replace("-", "").Substring(0, 8).ToLowerInvariant();
		}

		/// <summary>
		/// The CDNs: a path is a file under data/files. The config CDN's VersionList.json names every
		/// config file of its folder, each with a hash of its content as its version.
		/// </summary>
		void ServeFile(HttpListenerContext context, string path)
		{
			string root = Path.Combine(_data, "files");
			if (path == "/configs/VersionList.json")
			{
				ReplyJson(context, ConfigVersions());
				return;
			}
			string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
			if (!file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
			{
				Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
				return;
			}
			Reply(context, 200, file.EndsWith(".json") ? "application/json" : "application/octet-stream", File.ReadAllBytes(file));
		}

		internal static void ReplyJson(HttpListenerContext context, JToken json)
		{
			Reply(context, 200, "application/json", Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));
		}

		static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.OutputStream.Close();
		}
	}
}
