/*
 * Abstract byte transport whose ReadAll builds on the subclass's Read to fill an exact byte count.
 */
using System.Runtime.CompilerServices;

namespace Thrift.Transport
{
	public abstract class TTransport
	{
		/// <summary>
		/// Reports only IsOpen, not whether any data is waiting.
		/// </summary>
		public bool Peek()
		{
			return IsOpen;
		}

		public abstract bool IsOpen { get; }

		public abstract void Open();

		public abstract void Close();

		public abstract int Read(byte[] buf, int off, int len);

		public int ReadAll(byte[] buf, int off, int len)
		{
			int i = 0;
			int num = 0;
			while (i < len)
			{
				num = Read(buf, off + i, len - i);
				// A zero or negative count means the peer closed; continuing would loop forever
				// without progress.
				if (num <= 0)
				{
					throw new TTransportException("Cannot read, Remote side has closed");
				}
				i += num;
			}
			return i;
		}

		public abstract void Write(byte[] buf, int off, int len);

		public virtual void Flush()
		{
		}
	}
}
