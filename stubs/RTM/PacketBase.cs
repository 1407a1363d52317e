// Stand-in for the RTM chat client's request packet (Rtm.Connection.PacketBase): the transport a
// Thrift client writes one request into. The sender stamps flags, reply handler and call name
// before the write; Flush hands the finished request, numbered seqNum, to the connection and
// numbers the next one.
using System;
using System.IO;
using Thrift.Transport;

namespace Rtm.Connection
{
	/// <summary>
	/// The reply handler a request carries; the connection hands it the reply to that request.
	/// </summary>
	public abstract class _RtmClientCallBack
	{
	}

	public class PacketBase : TTransport
	{
		/// <summary>1 for a request that waits for a reply, 4 for a note that does not.</summary>
		public int flags;
		public _RtmClientCallBack cb;
		public string CallName;
		/// <summary>The number of the request being written; it goes up after every Flush.</summary>
		public int seqNum;

		/// <summary>
		/// A finished request: the packet (flags, cb, CallName, seqNum as written) and its body.
		/// </summary>
		public event Action<PacketBase, byte[]> OnFlush;

		private MemoryStream body = new MemoryStream();
		private bool isOpen = true;

		public override bool IsOpen
		{
			get { return isOpen; }
		}

		public override void Open()
		{
			isOpen = true;
		}

		public override void Close()
		{
			isOpen = false;
		}

		/// <summary>
		/// A request packet carries nothing to read.
		/// </summary>
		public override int Read(byte[] buf, int off, int len)
		{
			return 0;
		}

		public override void Write(byte[] buf, int off, int len)
		{
			body.Write(buf, off, len);
		}

		public override void Flush()
		{
			byte[] request = body.ToArray();
			body.SetLength(0);
			if (OnFlush != null)
				OnFlush(this, request);
			seqNum++;
		}
	}
}
