// Stand-in for the Thrift library's transport exception (Thrift.Transport.TTransportException).
using System;

namespace Thrift.Transport
{
	public class TTransportException : Exception
	{
		public TTransportException(string message) : base(message)
		{
		}
	}
}
