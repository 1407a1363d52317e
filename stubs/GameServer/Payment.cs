// Stand-in for the game's payment server, part of the server stand-in (the gate's manifest names it
// as "payment"): it makes the orders and signed payment requests that the store wrappers post for
// (/payment/...), and answers their confirmations (/callback/...). It confirms a payment only with
// the store, and no store here reports one to it: every confirmation answers "not paid".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>The orders made for the store purchases, by their id: the form each was asked with.</summary>
		readonly Dictionary<string, Dictionary<string, string>> _payments = new Dictionary<string, Dictionary<string, string>>();

		void HandlePayment(HttpListenerContext context, string path)
		{
			Dictionary<string, string> form = ReadForm(context.Request);
			JObject answer;
			switch (path.Trim('/'))
			{
				case "payment/order":
					answer = new JObject { { "status", "ok" }, { "data", new JObject { { "order_id", NewPayment(form) } } } };
					break;
				case "payment/alipay_sign_data":
				case "payment/wechat_sign_data":
					answer = new JObject { { "status", "ok" }, { "data", SignedRequest(NewPayment(form), form) } };
					break;
				case "payment/cn37_init_tid":
					answer = new JObject { { "status", "OK" }, { "tid", NewPayment(form) } };
					break;
				case "payment/onestore_init_tid":
					answer = new JObject { { "status", "ok" }, { "data", new JObject { { "tid", NewPayment(form) } } } };
					break;
				case "callback/onestore":
					string tids;
					form.TryGetValue("tids", out tids);
					answer = new JObject { { "status", "ok" }, { "data", new JObject { { "tids_ok", string.Empty }, { "tids_fail", tids ?? string.Empty } } } };
					break;
				case "callback/samsungiap":
					JObject orders = new JObject();
					string list;
					if (form.TryGetValue("orders", out list))
					{
						foreach (JObject order in JArray.Parse(list).OfType<JObject>())
							orders[(string)order["payment_id"] ?? string.Empty] = new JObject { { "status", "0" }, { "product_id", order["product_id"] } };
					}
					answer = new JObject { { "status", "ok" }, { "data", orders } };
					break;
				default:
					Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("no such payment call"));
					return;
			}
			Console.WriteLine("GameServer: payment " + path + " -> " + answer.ToString(Newtonsoft.Json.Formatting.None));
			ReplyJson(context, answer);
		}

		string NewPayment(Dictionary<string, string> form)
		{
			lock (_payments)
			{
				string id = "pay-" + (_payments.Count + 1);
				_payments[id] = form;
				return id;
			}
		}

		/// <summary>The order as the store's payment request, in the store's key=value form.</summary>
		static string SignedRequest(string id, Dictionary<string, string> form)
		{
			string value;
			List<string> fields = new List<string> { "out_trade_no=" + id };
			foreach (string key in new[] { "product_id", "amount", "currency_code", "appid" })
			{
				if (form.TryGetValue(key, out value))
					fields.Add(key + "=" + Uri.EscapeDataString(value));
			}
			return string.Join("&", fields);
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}
	}
}
