// Stand-in for the RTM chat client's Thrift-generated service (Rtm.Rpc.Container.rtmGatedService):
// the client writes each call as a Thrift message ("<call>", Call, seqid) with its arguments as the
// "<call>_args" struct, fields numbered in argument order, and flushes the transport.
using System.Collections.Generic;
using Rtm.Connection;
using Thrift.Protocol;

namespace Rtm.Rpc.Container
{
	/// <summary>
	/// Only the Client part of the service is given here; a Thrift-generated service class also
	/// carries the Iface interface, a Processor for the server side, and one args class and one
	/// result class per call.
	/// </summary>
	public class rtmGatedService
	{
		/// <summary>
		/// Each call has only its send_ half here, so nothing reads a reply. A generated client
		/// pairs each two-way send_ method with a recv_ method that reads the reply from iprot_,
		/// and with a method that runs both.
		/// </summary>
		public class Client
		{
			protected TProtocol iprot_;
			protected TProtocol oprot_;
			protected int seqid_;

			public Client(TProtocol prot) : this(prot, prot)
			{
			}

			public Client(TProtocol iprot, TProtocol oprot)
			{
				iprot_ = iprot;
				oprot_ = oprot;
			}

			/// <summary>
			/// A generated send_ method fills an auth_args object and has it write itself. Here the
			/// same fields are written inline, so their ids and types must be kept in step with the
			/// server's definition by hand.
			/// </summary>
			public void send_auth(int project_id, long uid, string auth_token, string version, Dictionary<string,string> kv)
			{
				oprot_.WriteMessageBegin(new TMessage("auth", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("auth_args"));
				oprot_.WriteFieldBegin(new TField("project_id", TType.I32, 1));
				oprot_.WriteI32(project_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("uid", TType.I64, 2));
				oprot_.WriteI64(uid);
				oprot_.WriteFieldEnd();
				if (auth_token != null)
				{
					oprot_.WriteFieldBegin(new TField("auth_token", TType.String, 3));
					oprot_.WriteString(auth_token);
					oprot_.WriteFieldEnd();
				}
				if (version != null)
				{
					oprot_.WriteFieldBegin(new TField("version", TType.String, 4));
					oprot_.WriteString(version);
					oprot_.WriteFieldEnd();
				}
				if (kv != null)
				{
					oprot_.WriteFieldBegin(new TField("kv", TType.Map, 5));
					WriteStringMap(kv);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_add_variable(Dictionary<string,string> kv)
			{
				oprot_.WriteMessageBegin(new TMessage("add_variable", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("add_variable_args"));
				if (kv != null)
				{
					oprot_.WriteFieldBegin(new TField("kv", TType.Map, 1));
					WriteStringMap(kv);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_msg(long to, long mid, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_msg_args"));
				oprot_.WriteFieldBegin(new TField("to", TType.I64, 1));
				oprot_.WriteI64(to);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mid", TType.I64, 2));
				oprot_.WriteI64(mid);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 3));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 4));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_msgs(List<long> tos, long mid, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_msgs", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_msgs_args"));
				if (tos != null)
				{
					oprot_.WriteFieldBegin(new TField("tos", TType.List, 1));
					WriteI64List(tos);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldBegin(new TField("mid", TType.I64, 2));
				oprot_.WriteI64(mid);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 3));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 4));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_group_msg(long group_id, long mid, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_group_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_group_msg_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mid", TType.I64, 2));
				oprot_.WriteI64(mid);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 3));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 4));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_p()
			{
				oprot_.WriteMessageBegin(new TMessage("p", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("p_args"));
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_bye()
			{
				oprot_.WriteMessageBegin(new TMessage("bye", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("bye_args"));
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_friend_changed(byte otype, List<friendPair> uid_pair)
			{
				oprot_.WriteMessageBegin(new TMessage("friend_changed", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("friend_changed_args"));
				oprot_.WriteFieldBegin(new TField("otype", TType.Byte, 1));
				oprot_.WriteByte((sbyte)otype);
				oprot_.WriteFieldEnd();
				if (uid_pair != null)
				{
					oprot_.WriteFieldBegin(new TField("uid_pair", TType.List, 2));
					WriteStructList(uid_pair);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_create_group(long group_id, string group_name)
			{
				oprot_.WriteMessageBegin(new TMessage("create_group", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("create_group_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				if (group_name != null)
				{
					oprot_.WriteFieldBegin(new TField("group_name", TType.String, 2));
					oprot_.WriteString(group_name);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_join_group(long group_id)
			{
				oprot_.WriteMessageBegin(new TMessage("join_group", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("join_group_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_delete_group(long group_id)
			{
				oprot_.WriteMessageBegin(new TMessage("delete_group", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("delete_group_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_group_changed(byte otype, long group_id, List<long> uids)
			{
				oprot_.WriteMessageBegin(new TMessage("group_changed", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("group_changed_args"));
				oprot_.WriteFieldBegin(new TField("otype", TType.Byte, 1));
				oprot_.WriteByte((sbyte)otype);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 2));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				if (uids != null)
				{
					oprot_.WriteFieldBegin(new TField("uids", TType.List, 3));
					WriteI64List(uids);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_check_offline_msg()
			{
				oprot_.WriteMessageBegin(new TMessage("check_offline_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("check_offline_msg_args"));
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_history_msg(MsgParam param_list)
			{
				oprot_.WriteMessageBegin(new TMessage("get_history_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_history_msg_args"));
				if (param_list != null)
				{
					oprot_.WriteFieldBegin(new TField("param_list", TType.Struct, 1));
					WriteMsgParam(param_list);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_history_msg_new(MsgParamNew param_list)
			{
				oprot_.WriteMessageBegin(new TMessage("get_history_msg_new", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_history_msg_new_args"));
				if (param_list != null)
				{
					oprot_.WriteFieldBegin(new TField("param_list", TType.Struct, 1));
					WriteMsgParam(param_list);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_p2p_history_msg(MsgParam param_list)
			{
				oprot_.WriteMessageBegin(new TMessage("get_p2p_history_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_p2p_history_msg_args"));
				if (param_list != null)
				{
					oprot_.WriteFieldBegin(new TField("param_list", TType.Struct, 1));
					WriteMsgParam(param_list);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_p2p_history_msg_new(MsgParamP2P param_list)
			{
				oprot_.WriteMessageBegin(new TMessage("get_p2p_history_msg_new", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_p2p_history_msg_new_args"));
				if (param_list != null)
				{
					oprot_.WriteFieldBegin(new TField("param_list", TType.Struct, 1));
					WriteMsgParam(param_list);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_group_history_msg_new(MsgParamGroup param_list)
			{
				oprot_.WriteMessageBegin(new TMessage("get_group_history_msg_new", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_group_history_msg_new_args"));
				if (param_list != null)
				{
					oprot_.WriteFieldBegin(new TField("param_list", TType.Struct, 1));
					WriteMsgParam(param_list);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_online_users(List<long> uids)
			{
				oprot_.WriteMessageBegin(new TMessage("get_online_users", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_online_users_args"));
				if (uids != null)
				{
					oprot_.WriteFieldBegin(new TField("uids", TType.List, 1));
					WriteI64List(uids);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_get_group_online_users(long group_id)
			{
				oprot_.WriteMessageBegin(new TMessage("get_group_online_users", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("get_group_online_users_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_broadcast_group_msg(long group_id, long mid, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_broadcast_group_msg", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_broadcast_group_msg_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mid", TType.I64, 2));
				oprot_.WriteI64(mid);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 3));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 4));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_note(long to, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_note", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_note_args"));
				oprot_.WriteFieldBegin(new TField("to", TType.I64, 1));
				oprot_.WriteI64(to);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 2));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 3));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_notes(List<long> tos, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_notes", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_notes_args"));
				if (tos != null)
				{
					oprot_.WriteFieldBegin(new TField("tos", TType.List, 1));
					WriteI64List(tos);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 2));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 3));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			public void send_send_group_note(long group_id, byte mtype, string message)
			{
				oprot_.WriteMessageBegin(new TMessage("send_group_note", TMessageType.Call, seqid_));
				oprot_.WriteStructBegin(new TStruct("send_group_note_args"));
				oprot_.WriteFieldBegin(new TField("group_id", TType.I64, 1));
				oprot_.WriteI64(group_id);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("mtype", TType.Byte, 2));
				oprot_.WriteByte((sbyte)mtype);
				oprot_.WriteFieldEnd();
				if (message != null)
				{
					oprot_.WriteFieldBegin(new TField("message", TType.String, 3));
					oprot_.WriteString(message);
					oprot_.WriteFieldEnd();
				}
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
				oprot_.WriteMessageEnd();
				oprot_.Transport.Flush();
			}

			/// <summary>
			/// A history query struct; the kinds of query share its fields.
			/// </summary>
			private void WriteMsgParam(MsgParam param)
			{
				oprot_.WriteStructBegin(new TStruct(param.GetType().Name));
				oprot_.WriteFieldBegin(new TField("from_xid", TType.I64, 1));
				oprot_.WriteI64(param.From_xid);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("msg_type", TType.Byte, 2));
				oprot_.WriteByte((sbyte)param.Msg_type);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("num", TType.I32, 3));
				oprot_.WriteI32(param.Num);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldBegin(new TField("offset", TType.I64, 4));
				oprot_.WriteI64(param.Offset);
				oprot_.WriteFieldEnd();
				oprot_.WriteFieldStop();
				oprot_.WriteStructEnd();
			}

			private void WriteStringMap(Dictionary<string, string> map)
			{
				oprot_.WriteMapBegin(new TMap(TType.String, TType.String, map.Count));
				foreach (KeyValuePair<string, string> pair in map)
				{
					oprot_.WriteString(pair.Key);
					oprot_.WriteString(pair.Value);
				}
				oprot_.WriteMapEnd();
			}

			private void WriteI64List(List<long> list)
			{
				oprot_.WriteListBegin(new TList(TType.I64, list.Count));
				for (int i = 0; i < list.Count; i++)
					oprot_.WriteI64(list[i]);
				oprot_.WriteListEnd();
			}

			private void WriteStructList(List<friendPair> list)
			{
				oprot_.WriteListBegin(new TList(TType.Struct, list.Count));
				for (int i = 0; i < list.Count; i++)
					list[i].Write(oprot_);
				oprot_.WriteListEnd();
			}
		}
	}
}
