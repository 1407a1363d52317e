/*
 * Base for server listeners: Accept calls the subclass's AcceptImpl and throws TTransportException
 * on null, so callers never receive a null transport.
 */
using System.Runtime.CompilerServices;

namespace Thrift.Transport
{
	public abstract class TServerTransport
	{
		public TTransport Accept()
		{
			TTransport transport = AcceptImpl();
			if (transport == null)
			{
				throw new TTransportException("accept() may not return NULL");
			}
			return transport;
		}

		public abstract void Listen();

		public abstract void Close();

		protected abstract TTransport AcceptImpl();
	}
}
