// Stand-in for the RTM chat client's reply handler: every call of RtmClient takes one and answers
// through its matching ...Callback method on success or ...Exception method on failure, on the main
// thread. The game overrides the ones it waits for.
using System.Collections.Generic;
using Rtm.Connection;

namespace Rtm
{
	public abstract class RtmClientCallback
	{
		/// <summary>result: the server accepted the token.</summary>
		public virtual void AuthCallback(bool result)
		{
		}

		public virtual void AuthException(RtmClientException e)
		{
		}

		/// <summary>result: the server's time of the message, in seconds; for group joins and leaves the group's member count.</summary>
		public virtual void SendCallback(int result)
		{
		}

		public virtual void SendException(RtmClientException e)
		{
		}

		/// <summary>result: the server's time of the message, in seconds.</summary>
		public virtual void SendGroupCallback(int result)
		{
		}

		public virtual void SendGroupException(RtmClientException e)
		{
		}

		public virtual void PingCallback()
		{
		}

		public virtual void PingException(RtmClientException e)
		{
		}

		public virtual void CheckUnreadCallback(List<MsgNum> result)
		{
		}

		public virtual void CheckUnreadException(RtmClientException e)
		{
		}

		public virtual void HistoryMsgCallback(MsgResult result)
		{
		}

		public virtual void HistoryMsgException(RtmClientException e)
		{
		}

		public virtual void HistoryMsgNewCallback(MsgResult result)
		{
		}

		public virtual void HistoryMsgNewException(RtmClientException e)
		{
		}

		public virtual void HistoryMsgP2PCallback(MsgResult result)
		{
		}

		public virtual void HistoryMsgP2PException(RtmClientException e)
		{
		}

		public virtual void GetOnlineUsersCallback(List<long> result)
		{
		}

		public virtual void GetOnlineUsersException(RtmClientException e)
		{
		}
	}
}
