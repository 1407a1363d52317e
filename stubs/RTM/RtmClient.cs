// Stand-in for the RTM chat client: one user's connection to the RTM server. Login authenticates
// the user with the token the game server issued and opens a session; while it lasts the client
// polls the server every second for what was pushed to the user and hands it to the processor.
// The gate calls (auth, bye, messages, groups, online users, history) are written as binary Thrift
// requests by the game's TThriftClientAdapter into a PacketBase, each posted to the server's "gate"
// call with the reply handler the adapter stamped on the packet.
// Every call answers through its RtmClientCallback; answers and pushes arrive on the main thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Rtm.Connection;
using Rtm.Rpc;
using Rtm.Rpc.Adapter;
using Rtm.Rpc.Container;

namespace Rtm
{
	public enum RtmClientStatus
	{
		Closed,
		Connecting,
		Connected,
		/// <summary>The last login was refused: the token is not the user's.</summary>
		AuthRefused
	}

	public class RtmClient
	{
		// Codes of the server's refusals that the client tells apart.
		private const int TOKEN_REFUSED = 401;
		private const int NO_SESSION = 403;
		private const int KICKED = 409;

		private const int POLL_INTERVAL = 1000;

		/// <summary>Message ids, unique per sender: milliseconds at start-up times 1000, counted up.</summary>
		private static long _lastMid = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond * 1000;

		/// <summary>The reply handler of a gate request.</summary>
		private class GateReply : _RtmClientCallBack
		{
			public readonly Action<JObject> OnReply;
			public readonly Action<RtmClientException> OnError;

			public GateReply(Action<JObject> onReply, Action<RtmClientException> onError)
			{
				OnReply = onReply;
				OnError = onError;
			}
		}

		private readonly long _uid;
		private readonly RtmClientProcessor _processor;
		private readonly PacketBase _packet = new PacketBase();
		private readonly TThriftClientAdapter _gate;
		private string _endpoint;
		private string _session;
		/// <summary>Raised by every Login and Close; answers and pushes of an earlier session are dropped.</summary>
		private int _generation;

		/// <summary>Main thread only: the client hands its answers over in the main thread's frames.</summary>
		public RtmClient(long uid, RtmClientProcessor processor)
		{
			_uid = uid;
			_processor = processor;
			_gate = new TThriftClientAdapter(_packet);
			_packet.OnFlush += SendGate;
			RpcDispatcher.Ensure();
		}

		/// <summary>A request the adapter finished writing: posted to the gate of the current session.</summary>
		private void SendGate(PacketBase packet, byte[] request)
		{
			GateReply reply = (GateReply)packet.cb;
			RtmRpc.Call(_endpoint, Query("gate"), request, "application/x-thrift", reply.OnReply, reply.OnError);
		}

		public RtmClientStatus Status { get; private set; }

		/// <summary>
		/// Closes the current session and logs in at endpoint (the RTM server's address) with token,
		/// which goes in the request's body.
		/// cb.AuthCallback tells whether the token was accepted; cb.AuthException that the server
		/// could not be reached.
		/// </summary>
		public void Login(string endpoint, string token, RtmClientCallback cb)
		{
			Close();
			RpcDispatcher.Ensure();
			_endpoint = endpoint;
			Status = RtmClientStatus.Connecting;
			int generation = _generation;
			_gate.auth(0, _uid, token, null, null, new GateReply(reply =>
			{
				if (generation != _generation)
				{
					return;
				}
				_session = (string)reply["session"];
				Status = RtmClientStatus.Connected;
				StartPolling(generation);
				cb.AuthCallback(true);
			}, e =>
			{
				if (generation != _generation)
				{
					return;
				}
				if (e.Code == TOKEN_REFUSED)
				{
					Status = RtmClientStatus.AuthRefused;
					cb.AuthCallback(false);
				}
				else
				{
					Status = RtmClientStatus.Closed;
					cb.AuthException(e);
				}
			}));
		}

		/// <summary>Ends the session; the server forgets it and the processor hears nothing more of it.</summary>
		public void Close()
		{
			if (Status == RtmClientStatus.Connected)
			{
				_gate.bye(new GateReply(reply => { }, e => { }));
			}
			Interlocked.Increment(ref _generation);
			_session = null;
			Status = RtmClientStatus.Closed;
		}

		public void SendMessage(long to, byte mtype, string message, RtmClientCallback cb)
		{
			Gate(r => _gate.send_msg(to, NextMid(), mtype, message, r),
				reply => cb.SendCallback((int)reply["mtime"]), cb.SendException);
		}

		/// <summary>A message to the other members of the group.</summary>
		public void SendGroupMessage(long groupId, byte mtype, string message, RtmClientCallback cb)
		{
			Gate(r => _gate.send_group_msg(groupId, NextMid(), mtype, message, r),
				reply => cb.SendGroupCallback((int)reply["mtime"]), cb.SendGroupException);
		}

		/// <summary>A broadcast to the other members of the group; they get it through RecvMessageBroadcast.</summary>
		public void BroadcastGroupMessage(long groupId, byte mtype, string message, RtmClientCallback cb)
		{
			Gate(r => _gate.send_broadcast_group_msg(groupId, NextMid(), mtype, message, r),
				reply => cb.SendGroupCallback((int)reply["mtime"]), cb.SendGroupException);
		}

		public void JoinGroup(long groupId, RtmClientCallback cb)
		{
			Gate(r => _gate.join_group(groupId, r), reply => cb.SendCallback((int)reply["members"]), cb.SendException);
		}

		public void LeaveGroup(long groupId, RtmClientCallback cb)
		{
			Request(Query("leave", "gid", groupId), null, reply => cb.SendCallback((int)reply["members"]), cb.SendException);
		}

		/// <summary>Which of the users are online.</summary>
		public void GetOnlineUsers(List<long> uids, RtmClientCallback cb)
		{
			Gate(r => _gate.get_online_users(uids, r),
				reply => cb.GetOnlineUsersCallback(reply["uids"].ToObject<List<long>>()), cb.GetOnlineUsersException);
		}

		/// <summary>Messages of type param.Msg_type sent to the user param.From_xid.</summary>
		public void GetHistoryMsgNew(MsgParam param, RtmClientCallback cb)
		{
			Gate(r => _gate.get_history_msg_new(Copy<MsgParamNew>(param), r),
				reply => cb.HistoryMsgNewCallback(ToResult(reply)), cb.HistoryMsgNewException);
		}

		/// <summary>Messages of type param.Msg_type of the group param.From_xid.</summary>
		public void GetGroupHistoryMsg(MsgParam param, RtmClientCallback cb)
		{
			Gate(r => _gate.get_group_history_msg_new(Copy<MsgParamGroup>(param), r),
				reply => cb.HistoryMsgCallback(ToResult(reply)), cb.HistoryMsgException);
		}

		/// <summary>The conversation with the user param.From_xid, messages of every type.</summary>
		public void GetP2PHistoryMsg(MsgParam param, RtmClientCallback cb)
		{
			Gate(r => _gate.get_p2p_history_msg_new(Copy<MsgParamP2P>(param), r),
				reply => cb.HistoryMsgP2PCallback(ToResult(reply)), cb.HistoryMsgP2PException);
		}

		/// <summary>A call of the open session; without one it fails at once.</summary>
		private void Request(string call, string body, Action<JObject> onReply, Action<RtmClientException> onError)
		{
			if (Status != RtmClientStatus.Connected)
			{
				RtmClientException e = new RtmClientException(NO_SESSION, "not logged in");
				RpcDispatcher.Post(() => onError(e));
				return;
			}
			RtmRpc.Call(_endpoint, call, body, onReply, onError);
		}

		/// <summary>A gate call of the open session, written by call with its reply handler; without a session it fails at once.</summary>
		private void Gate(Func<GateReply, int> call, Action<JObject> onReply, Action<RtmClientException> onError)
		{
			if (Status != RtmClientStatus.Connected)
			{
				RtmClientException e = new RtmClientException(NO_SESSION, "not logged in");
				RpcDispatcher.Post(() => onError(e));
				return;
			}
			call(new GateReply(onReply, onError));
		}

		/// <summary>The query as the record type of a history call.</summary>
		private static T Copy<T>(MsgParam param) where T : MsgParam, new()
		{
			T copy = new T();
			copy.From_xid = param.From_xid;
			copy.Msg_type = param.Msg_type;
			copy.Num = param.Num;
			copy.Offset = param.Offset;
			return copy;
		}

		/// <summary>call?uid=..&session=..&name=value..., values escaped.</summary>
		private string Query(string call, params object[] pairs)
		{
			StringBuilder sb = new StringBuilder(call);
			sb.Append("?uid=").Append(_uid);
			if (_session != null)
			{
				sb.Append("&session=").Append(Uri.EscapeDataString(_session));
			}
			for (int i = 0; i < pairs.Length; i += 2)
			{
				sb.Append('&').Append(pairs[i]).Append('=')
					.Append(Uri.EscapeDataString(Convert.ToString(pairs[i + 1], CultureInfo.InvariantCulture)));
			}
			return sb.ToString();
		}

		private static long NextMid()
		{
			return Interlocked.Increment(ref _lastMid);
		}

		private static MsgResult ToResult(JObject reply)
		{
			MsgResult result = new MsgResult();
			foreach (JObject m in (JArray)reply["msgs"])
			{
				MsgContent content = new MsgContent();
				content.From = (long)m["from"];
				content.Mtype = (byte)m["mtype"];
				content.Mid = (long)m["mid"];
				content.Body = (string)m["body"];
				content.Mtime = (int)m["mtime"];
				result.Msgs.Add(content);
			}
			result.Num = result.Msgs.Count;
			return result;
		}

		/// <summary>Polls for the session's pushes on a thread of its own until the session ends.</summary>
		private void StartPolling(int generation)
		{
			string endpoint = _endpoint;
			string call = Query("poll");
			Thread thread = new Thread(() =>
			{
				while (Volatile.Read(ref _generation) == generation)
				{
					Thread.Sleep(POLL_INTERVAL);
					if (Volatile.Read(ref _generation) != generation)
					{
						return;
					}
					try
					{
						JObject reply = RtmRpc.Invoke(endpoint, call, null);
						RpcDispatcher.Post(() => Deliver(generation, reply));
					}
					catch (RtmClientException e)
					{
						RpcDispatcher.Post(() => Lost(generation, e));
						return;
					}
				}
			});
			thread.IsBackground = true;
			thread.Name = "RtmClient poll";
			thread.Start();
		}

		private void Deliver(int generation, JObject reply)
		{
			foreach (JObject m in (JArray)reply["msgs"])
			{
				// A processor's handler may have closed the session meanwhile.
				if (generation != _generation)
				{
					return;
				}
				long from = (long)m["from"];
				byte mtype = (byte)m["mtype"];
				string body = (string)m["body"];
				long mid = (long)m["mid"];
				int mtime = (int)m["mtime"];
				switch ((string)m["kind"])
				{
					case "group":
						_processor.RecvMessageGroup((long)m["group"], from, mtype, body, mid, mtime);
						break;
					case "broadcast":
						_processor.RecvMessageBroadcast(from, mtype, body, mid, mtime);
						break;
					default:
						_processor.RecvMessage(from, mtype, body, mid, mtime);
						break;
				}
			}
		}

		/// <summary>The poll failed: the server is gone, forgot the session or gave it to a newer login.</summary>
		private void Lost(int generation, RtmClientException e)
		{
			if (generation != _generation)
			{
				return;
			}
			Interlocked.Increment(ref _generation);
			_session = null;
			Status = RtmClientStatus.Closed;
			if (e.Code == KICKED)
			{
				_processor.KickedOut();
			}
			_processor.EventConnectionClosed();
		}
	}
}
