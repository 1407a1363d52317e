// Stand-in for the RTM chat client's Thrift-generated argument records (Rtm.Rpc.Container): a pair
// of users whose friendship changed, and the history queries of the newer calls, which take the
// fields of Rtm.Connection.MsgParam.
using Rtm.Connection;
using Thrift.Protocol;

namespace Rtm.Rpc.Container
{
	public class friendPair
	{
		public long Uid;
		public long Friend_uid;

		public void Write(TProtocol oprot)
		{
			oprot.WriteStructBegin(new TStruct("friendPair"));
			oprot.WriteFieldBegin(new TField("uid", TType.I64, 1));
			oprot.WriteI64(Uid);
			oprot.WriteFieldEnd();
			oprot.WriteFieldBegin(new TField("friend_uid", TType.I64, 2));
			oprot.WriteI64(Friend_uid);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}
	}

	/// <summary>A history query of the user's messages (get_history_msg_new).</summary>
	public class MsgParamNew : MsgParam
	{
	}

	/// <summary>A history query of the messages with one peer, From_xid (get_p2p_history_msg_new).</summary>
	public class MsgParamP2P : MsgParam
	{
	}

	/// <summary>A history query of one group's messages, From_xid (get_group_history_msg_new).</summary>
	public class MsgParamGroup : MsgParam
	{
	}
}
