// The RTM server stand-in's gate: a client's gate request is a binary Thrift message ("<call>",
// Call, seqid) whose struct holds the call's arguments, numbered in argument order (the RTM
// client's generated service). It is read with the Thrift library and turned into the RTM server's
// own call, query and body (see RtmServer), which answers it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Thrift;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport.Client;

namespace GameServer
{
	static class RtmGate
	{
		/// <summary>The RTM call of the request; its arguments go into query and, for a message or a token, body.</summary>
		public static string Read(byte[] request, NameValueCollection query, out string body)
		{
			TBinaryProtocol protocol = new TBinaryProtocol(new TMemoryBufferTransport(request, new TConfiguration()));
			TMessage message = protocol.ReadMessageBeginAsync(CancellationToken.None).GetAwaiter().GetResult();
			Dictionary<short, object> args = ReadStruct(protocol);
			body = null;
			switch (message.Name)
			{
				case "auth":
					body = (string)Arg(args, 3) ?? string.Empty;
					return "auth";
				case "bye":
					return "bye";
				case "send_msg":
					return Message("send", "to", args, query, out body);
				case "send_group_msg":
					return Message("sendgroup", "gid", args, query, out body);
				case "send_broadcast_group_msg":
					return Message("broadcastgroup", "gid", args, query, out body);
				case "join_group":
					query["gid"] = Arg(args, 1).ToString();
					return "join";
				case "get_online_users":
					query["uids"] = string.Join(",", (List<long>)Arg(args, 1) ?? new List<long>());
					return "online";
				case "get_history_msg_new":
					return History("inbox", args, query);
				case "get_group_history_msg_new":
					return History("group", args, query);
				case "get_p2p_history_msg_new":
					return History("p2p", args, query);
				default:
					return message.Name;
			}
		}

		/// <summary>A message's arguments: (to or group, mid, mtype, message).</summary>
		static string Message(string call, string target, Dictionary<short, object> args, NameValueCollection query, out string body)
		{
			query[target] = Arg(args, 1).ToString();
			query["mid"] = Arg(args, 2).ToString();
			query["mtype"] = ((byte)(sbyte)Arg(args, 3)).ToString();
			body = (string)Arg(args, 4);
			return call;
		}

		/// <summary>A history query's one argument: the struct (from_xid, msg_type, num, offset).</summary>
		static string History(string kind, Dictionary<short, object> args, NameValueCollection query)
		{
			Dictionary<short, object> param = (Dictionary<short, object>)Arg(args, 1);
			query["kind"] = kind;
			query["id"] = Arg(param, 1).ToString();
			if (kind != "p2p")
				query["mtype"] = ((byte)(sbyte)Arg(param, 2)).ToString();
			query["num"] = Arg(param, 3).ToString();
			query["offset"] = Arg(param, 4).ToString();
			return "history";
		}

		static object Arg(Dictionary<short, object> args, short id)
		{
			object value;
			return args != null && args.TryGetValue(id, out value) ? value : null;
		}

		/// <summary>The fields of a struct by id: numbers, strings, lists of i64 and structs; others are skipped.</summary>
		static Dictionary<short, object> ReadStruct(TProtocol protocol)
		{
			CancellationToken none = CancellationToken.None;
			Dictionary<short, object> fields = new Dictionary<short, object>();
			protocol.ReadStructBeginAsync(none).GetAwaiter().GetResult();
			while (true)
			{
				TField field = protocol.ReadFieldBeginAsync(none).GetAwaiter().GetResult();
				if (field.Type == TType.Stop)
					break;
				switch (field.Type)
				{
					case TType.Byte:
						fields[field.ID] = protocol.ReadByteAsync(none).GetAwaiter().GetResult();
						break;
					case TType.I32:
						fields[field.ID] = protocol.ReadI32Async(none).GetAwaiter().GetResult();
						break;
					case TType.I64:
						fields[field.ID] = protocol.ReadI64Async(none).GetAwaiter().GetResult();
						break;
					case TType.String:
						fields[field.ID] = protocol.ReadStringAsync(none).GetAwaiter().GetResult();
						break;
					case TType.Struct:
						fields[field.ID] = ReadStruct(protocol);
						break;
					case TType.List:
						TList list = protocol.ReadListBeginAsync(none).GetAwaiter().GetResult();
						if (list.ElementType == TType.I64)
						{
							List<long> values = new List<long>();
							for (int i = 0; i < list.Count; i++)
								values.Add(protocol.ReadI64Async(none).GetAwaiter().GetResult());
							fields[field.ID] = values;
						}
						else
						{
							for (int i = 0; i < list.Count; i++)
								TProtocolUtil.SkipAsync(protocol, list.ElementType, none).GetAwaiter().GetResult();
						}
						protocol.ReadListEndAsync(none).GetAwaiter().GetResult();
						break;
					default:
						TProtocolUtil.SkipAsync(protocol, field.Type, none).GetAwaiter().GetResult();
						break;
				}
				protocol.ReadFieldEndAsync(none).GetAwaiter().GetResult();
			}
			protocol.ReadStructEndAsync(none).GetAwaiter().GetResult();
			return fields;
		}
	}
}
