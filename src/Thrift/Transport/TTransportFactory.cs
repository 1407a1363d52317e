/*
 * The default factory returns the given transport unchanged; subclasses can override GetTransport
 * to wrap it.
 */
using System.Runtime.CompilerServices;

namespace Thrift.Transport
{
	public class TTransportFactory
	{
		public virtual TTransport GetTransport(TTransport trans)
		{
			return trans;
		}
	}
}
