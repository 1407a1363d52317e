// Stand-in for the RTM chat client's push handler: what the server pushes to a logged-in client,
// handed over on the main thread. The game overrides it.
namespace Rtm
{
	public abstract class RtmClientProcessor
	{
		/// <summary>The connection was lost or closed by the server.</summary>
		public virtual void EventConnectionClosed()
		{
		}

		/// <summary>The same user logged in elsewhere and took the connection over.</summary>
		public virtual void KickedOut()
		{
		}

		/// <summary>A one-to-one message. time: the server's time of the message, in seconds.</summary>
		public virtual void RecvMessage(long from, byte mtype, string message, long mid, int time)
		{
		}

		public virtual void RecvMessageGroup(long group_id, long from, byte mtype, string message, long mid, int time)
		{
		}

		/// <summary>A message broadcast to a group the user is in.</summary>
		public virtual void RecvMessageBroadcast(long from, byte mtype, string message, long mid, int time)
		{
		}
	}
}
