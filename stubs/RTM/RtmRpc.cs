// Stand-in for the RTM chat client's RPC layer: one call to the RTM server is one HTTP request to
// <endpoint><call> (a gate call's body is the Thrift request), answered with a JSON object {"ok": true, ...} or {"ok": false, "code", "reason"}.
// Calls run on worker threads; their answers are queued and handed over on the main thread, in the
// frame loop of a hidden GameObject.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Rtm.Rpc
{
	internal static class RtmRpc
	{
		/// <summary>Code of the calls that got no answer from the server.</summary>
		public const int NoConnection = 0;

		private const int TIMEOUT = 10000;

		/// <summary>Makes the call on this thread. body, when not null, is posted as UTF-8 text.</summary>
		public static JObject Invoke(string endpoint, string call, string body)
		{
			return Invoke(endpoint, call, body == null ? null : Encoding.UTF8.GetBytes(body), "text/plain; charset=utf-8");
		}

		/// <summary>Makes the call on this thread. body, when not null, is posted as contentType.</summary>
		public static JObject Invoke(string endpoint, string call, byte[] body, string contentType)
		{
			string text;
			try
			{
				string url = (endpoint.EndsWith("/") ? endpoint : endpoint + "/") + call;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				// A direct connection, as the client's own socket would be.
				request.Proxy = null;
				request.Timeout = TIMEOUT;
				request.ReadWriteTimeout = TIMEOUT;
				if (body != null)
				{
					request.Method = "POST";
					request.ContentType = contentType;
					request.ContentLength = body.Length;
					using (Stream stream = request.GetRequestStream())
					{
						stream.Write(body, 0, body.Length);
					}
				}
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					text = reader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				throw new RtmClientException(NoConnection, e.Message);
			}

			JObject reply;
			try
			{
				reply = JObject.Parse(text);
			}
			catch (Exception e)
			{
				throw new RtmClientException(NoConnection, "not an RTM answer: " + e.Message);
			}
			if (!(bool)reply["ok"])
			{
				throw new RtmClientException((int)reply["code"], (string)reply["reason"]);
			}
			return reply;
		}

		/// <summary>Makes the call on a worker thread and hands the answer or the error over on the main thread.</summary>
		public static void Call(string endpoint, string call, string body, Action<JObject> onReply, Action<RtmClientException> onError)
		{
			Call(endpoint, call, body == null ? null : Encoding.UTF8.GetBytes(body), "text/plain; charset=utf-8", onReply, onError);
		}

		public static void Call(string endpoint, string call, byte[] body, string contentType, Action<JObject> onReply, Action<RtmClientException> onError)
		{
			ThreadPool.QueueUserWorkItem(state =>
			{
				JObject reply;
				try
				{
					reply = Invoke(endpoint, call, body, contentType);
				}
				catch (RtmClientException e)
				{
					RpcDispatcher.Post(() => onError(e));
					return;
				}
				RpcDispatcher.Post(() => onReply(reply));
			});
		}
	}

	/// <summary>Runs on the main thread, once a frame, what the worker threads queued.</summary>
	internal class RpcDispatcher : MonoBehaviour
	{
		private static RpcDispatcher _instance;
		private static readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

		/// <summary>Creates the GameObject when it does not exist; main thread only.</summary>
		public static void Ensure()
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("RtmClient");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<RpcDispatcher>();
			}
		}

		public static void Post(Action action)
		{
			_queue.Enqueue(action);
		}

		private void Update()
		{
			Action action;
			while (_queue.TryDequeue(out action))
			{
				action();
			}
		}
	}
}
