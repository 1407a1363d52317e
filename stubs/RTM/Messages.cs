// Stand-in for the RTM chat client's message records (Rtm.Connection): the parameters of a history
// query, the unread counts and the messages a history query returns.
using System.Collections.Generic;

namespace Rtm.Connection
{
	/// <summary>A history query: up to Num messages of type Msg_type of the user, group or peer From_xid, newest first, skipping the Offset newest.</summary>
	public class MsgParam
	{
		public long From_xid;
		public byte Msg_type;
		public int Num;
		public long Offset;
	}

	/// <summary>How many unread messages of a type a sender left.</summary>
	public class MsgNum
	{
		public long From_xid;
		public byte Msg_type;
		public int Num;
	}

	public class MsgContent
	{
		public long From;
		public byte Mtype;
		public long Mid;
		public string Body;
		/// <summary>The server's time of the message, in seconds.</summary>
		public int Mtime;
	}

	public class MsgResult
	{
		/// <summary>Number of messages in Msgs.</summary>
		public int Num;
		public List<MsgContent> Msgs = new List<MsgContent>();
	}
}
