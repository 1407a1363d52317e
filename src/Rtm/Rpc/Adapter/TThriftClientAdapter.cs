/*
 * Wraps the Thrift-generated rtmGatedService client so that each request is written through a
 * TBinaryProtocol over one shared PacketBase. Each request method takes a lock and sets flags, a
 * callback and a call name on that packet. It then reads the packet's current seqNum and calls the
 * inherited send_ method that serializes the request. The captured sequence number is returned so
 * the caller can pair it with a later reply. Overloads without a callback pass null, and the note
 * methods set flags to 4 with no callback.
 */
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using Rtm.Connection;
using System.Collections.Generic;
using Rtm.Rpc.Container;

namespace Rtm.Rpc.Adapter
{
	public class TThriftClientAdapter : rtmGatedService.Client
	{
		/// <summary>
		/// The same object the base protocol writes into, so fields set on it just before a send_
		/// call are on the object that call writes through.
		/// </summary>
		PacketBase pkg;
		/// <summary>
		/// Guards the whole set-fields, read-seq, send sequence. Without it, two threads could
		/// interleave, and one request's callback, call name or sequence number could overwrite
		/// another's before its send.
		/// </summary>
		private object writeLocker = new object();
		
		/// <summary>
		/// The packet serves both as the transport under the binary protocol and as the holder of
		/// per-request state, so one PacketBase instance backs exactly one adapter.
		/// </summary>
		public TThriftClientAdapter(PacketBase pkg) : base(new TBinaryProtocol(pkg))
		{
			this.pkg = pkg;
		}

		/// <summary>
		/// Callback-free form: passes a null callback and returns the same sequence number as the
		/// full overload.
		/// </summary>
		public int auth(int project_id,long uid,string auth_token,string version,Dictionary<string,string> kv)
		{
			return auth (project_id, uid, auth_token, version, kv, null);
		}

		/// <summary>
		/// The sequence number is read after the fields are set and before send_auth runs. If
		/// seqNum is 7 when the lock is taken, 7 is returned whatever value send_auth leaves
		/// behind.
		/// </summary>
		public int auth(int project_id,long uid,string auth_token,string version,Dictionary<string,string> kv, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "Auth";
				seq = pkg.seqNum;
				send_auth(project_id,uid,auth_token,version,kv);
			}
			return seq;
		}

		public int add_variable(Dictionary<string,string> kv)
		{
			return add_variable (kv, null);
		}

		/// <summary>
		/// The call name recorded here is "SetConfig", not the method's own name, so anything keyed
		/// on CallName sees that string.
		/// </summary>
		public int add_variable(Dictionary<string,string> kv, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "SetConfig";
				seq = pkg.seqNum;
				send_add_variable(kv);
			}
			return seq;
		}

		public int send_msg(long to,long mid,byte mtype,string message)
		{
			return send_msg (to, mid, mtype, message, null);
		}

		/// <summary>
		/// Same pattern as auth; flags 1 marks this as a request that carries a callback slot, even
		/// when cb is null.
		/// </summary>
		public int send_msg(long to,long mid,byte mtype,string message, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "Send";
				seq = pkg.seqNum;
				send_send_msg(to,mid,mtype,message);
			}
			return seq;
		}

		public int send_msgs(List<long> tos,long mid,byte mtype,string message)
		{
			return send_msgs (tos, mid, mtype, message, null);
		}

		/// <summary>
		/// The whole recipient list goes in one request under one sequence number, not one per
		/// recipient.
		/// </summary>
		public int send_msgs(List<long> tos,long mid,byte mtype,string message, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "SendMulti";
				seq = pkg.seqNum;
				send_send_msgs(tos,mid,mtype,message);
			}
			return seq;
		}

		public int send_group_msg(long group_id,long mid,byte mtype,string message)
		{
			return send_group_msg (group_id, mid, mtype, message, null);
		}

		public int send_group_msg(long group_id,long mid,byte mtype,string message, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "SendGroup";
				seq = pkg.seqNum;
				send_send_group_msg(group_id,mid,mtype,message);
			}
			return seq;
		}

		public int p()
		{
			return p (null);
		}

		/// <summary>
		/// Keep-alive request; the null-callback overload above still gets a sequence number back.
		/// </summary>
		public int p(_RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "Ping";
				seq = pkg.seqNum;
				send_p();
			}
			return seq;
		}

		public int bye()
		{
			return bye (null);
		}

		/// <summary>
		/// Uses the this-qualified fields, which are the same pkg fields every other method sets.
		/// </summary>
		public int bye(_RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				this.pkg.flags = 1;
				this.pkg.cb = cb;
				pkg.CallName = "Bye";
				seq = pkg.seqNum;
				send_bye();
			}
			return seq;
		}

		public int friend_changed(byte otype, List<friendPair> uid_pair)
		{
			return friend_changed (otype, uid_pair, null);
		}

		/// <summary>
		/// uid_pair is passed to the serializer as given; an empty list still produces a request.
		/// </summary>
		public int friend_changed(byte otype, List<friendPair> uid_pair, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "FriendChange";
				seq = pkg.seqNum;
				send_friend_changed(otype,uid_pair);
			}
			return seq;
		}

		public int create_group(long group_id, string group_name)
		{
			return create_group (group_id, group_name, null);
		}

		public int create_group(long group_id,string group_name, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "GroupCreate";
				seq = pkg.seqNum;
				send_create_group(group_id,group_name);
			}
			return seq;
		}

		public int join_group(long group_id)
		{
			return join_group (group_id, null);
		}

		/// <summary>
		/// The call name is "CreateJoinGroup", which differs from the method name, so reply
		/// handling keyed on it must use that string.
		/// </summary>
		public int join_group(long group_id, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "CreateJoinGroup";
				seq = pkg.seqNum;
				send_join_group(group_id);
			}
			return seq;
		}

		public int delete_group(long group_id)
		{
			return delete_group (group_id, null);
		}

		public int delete_group(long group_id, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "GroupDel";
				seq = pkg.seqNum;
				send_delete_group(group_id);
			}
			return seq;
		}

		public int group_changed(byte otype, long group_id, List<long> uids)
		{
			return group_changed (otype, group_id, uids, null);
		}

		/// <summary>
		/// otype, group_id and uids travel together in one request under a single sequence number.
		/// </summary>
		public int group_changed(byte otype, long group_id, List<long> uids, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "GroupChange";
				seq = pkg.seqNum;
				send_group_changed(otype,group_id,uids);
			}
			return seq;
		}

		public int check_offline_msg()
		{
			return check_offline_msg (null);
		}

		public int check_offline_msg(_RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "CheckUnread";
				seq = pkg.seqNum;
				send_check_offline_msg();
			}
			return seq;
		}

		public int get_history_msg(MsgParam param_list)
		{
			return get_history_msg (param_list, null);
		}

		/// <summary>
		/// Each history variant sets a distinct call name, so replies for the old and new forms can
		/// be told apart.
		/// </summary>
		public int get_history_msg(MsgParam param_list, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "HistoryMsg";
				seq = pkg.seqNum;
				send_get_history_msg(param_list);
			}
			return seq;
		}
		
		public int get_history_msg_new(MsgParamNew param_list)
		{
			return get_history_msg_new (param_list, null);
		}
		
		/// <summary>
		/// Takes MsgParamNew rather than MsgParam; the serializer decides how its fields are
		/// encoded.
		/// </summary>
		public int get_history_msg_new(MsgParamNew param_list, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "HistoryMsgNew";
				seq = pkg.seqNum;
				send_get_history_msg_new(param_list);
			}
			return seq;
		}
		
		public int get_p2p_history_msg(MsgParam param_list)
		{
			return get_p2p_history_msg (param_list, null);
		}
		
		/// <summary>
		/// Peer-to-peer history with the older parameter type, tagged "HistoryMsgP2P".
		/// </summary>
		public int get_p2p_history_msg(MsgParam param_list, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "HistoryMsgP2P";
				seq = pkg.seqNum;
				send_get_p2p_history_msg(param_list);
			}
			return seq;
		}
		
		public int get_p2p_history_msg_new(MsgParamP2P param_list)
		{
			return get_p2p_history_msg_new (param_list, null);
		}
		
		/// <summary>
		/// Newer peer-to-peer form, tagged "HistoryMsgP2PNew" with its own parameter type.
		/// </summary>
		public int get_p2p_history_msg_new(MsgParamP2P param_list, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "HistoryMsgP2PNew";
				seq = pkg.seqNum;
				send_get_p2p_history_msg_new(param_list);
			}
			return seq;
		}

		public int get_group_history_msg_new(MsgParamGroup param_list)
		{
			return get_group_history_msg_new(param_list, null);
		}

		/// <summary>
		/// Group history, newer form only; there is no MsgParam overload for groups here.
		/// </summary>
		public int get_group_history_msg_new(MsgParamGroup param_list, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "HistoryMsgGroupNew";
				seq = pkg.seqNum;
				send_get_group_history_msg_new(param_list);
			}
			return seq;
		}

		public int get_online_users(List<long> uids)
		{
			return get_online_users (uids, null);
		}

		public int get_online_users(List<long> uids, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "GetOnlineUsers";
				seq = pkg.seqNum;
				send_get_online_users(uids);
			}
			return seq;
		}

		public int get_group_online_users(long group_id)
		{
			return get_group_online_users (group_id, null);
		}

		/// <summary>
		/// Returns the sequence number, so the caller can match the reply for this group.
		/// </summary>
		public int get_group_online_users(long group_id, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "GetGroupOnlineUsers";
				seq = pkg.seqNum;
				send_get_group_online_users(group_id);
			}
			return seq;
		}
		
		public int send_broadcast_group_msg(long group_id,long mid,byte mtype,string message)
		{
			return send_broadcast_group_msg (group_id, mid, mtype, message, null);
		}

		/// <summary>
		/// Tagged "SendBroadcastGroupMsg", which is separate from the plain group send above.
		/// </summary>
		public int send_broadcast_group_msg(long group_id,long mid,byte mtype,string message, _RtmClientCallBack cb)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 1;
				pkg.cb = cb;
				pkg.CallName = "SendBroadcastGroupMsg";
				seq = pkg.seqNum;
				send_send_broadcast_group_msg(group_id,mid,mtype,message);
			}
			return seq;
		}
		
		/// <summary>
		/// Note sends set flags to 4 and clear the callback, and there is no overload that takes
		/// one. CallName is not assigned, so it keeps the value the previous request set.
		/// </summary>
		public int send_note(long to,byte mtype,string message)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 4;
				pkg.cb = null;
				seq = pkg.seqNum;
				send_send_note(to,mtype,message);
			}
			return seq;
		}
		
		/// <summary>
		/// Same as send_note, but the whole recipient list goes under one sequence number.
		/// </summary>
		public int send_notes(List<long> tos,byte mtype,string message)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 4;
				pkg.cb = null;
				seq = pkg.seqNum;
				send_send_notes(tos,mtype,message);
			}
			return seq;
		}

		/// <summary>
		/// Group form of the note send; flags 4, no callback, and CallName left unchanged.
		/// </summary>
		public int send_group_note(long group_id,byte mtype,string message)
		{
			int seq;
			lock (writeLocker)
			{
				pkg.flags = 4;
				pkg.cb = null;
				seq = pkg.seqNum;
				send_send_group_note(group_id,mtype,message);
			}
			return seq;
		}
	}
}
