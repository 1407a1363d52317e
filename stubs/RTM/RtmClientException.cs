// Stand-in for the RTM chat client's error type: a call that failed, with the server's error code
// (or the client's own, for a connection that could not be made) and the reason.
using System;

namespace Rtm
{
	public class RtmClientException : Exception
	{
		public RtmClientException(int code, string reason) : base(reason)
		{
			Code = code;
			Reason = reason;
		}

		public int Code { get; private set; }

		public string Reason { get; private set; }
	}
}
