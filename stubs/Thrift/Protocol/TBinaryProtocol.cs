// Stand-in for the Thrift library's binary protocol (Thrift.Protocol.TBinaryProtocol): the strict
// big-endian binary encoding, writing side.
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
	public class TBinaryProtocol : TProtocol
	{
		protected const uint VERSION_1 = 0x80010000;

		public TBinaryProtocol(TTransport trans) : base(trans)
		{
		}

		public override void WriteMessageBegin(TMessage message)
		{
			WriteI32((int)(VERSION_1 | (uint)message.Type));
			WriteString(message.Name);
			WriteI32(message.SeqID);
		}

		public override void WriteMessageEnd()
		{
		}

		public override void WriteStructBegin(TStruct struc)
		{
		}

		public override void WriteStructEnd()
		{
		}

		public override void WriteFieldBegin(TField field)
		{
			WriteByte((sbyte)field.Type);
			WriteI16(field.ID);
		}

		public override void WriteFieldEnd()
		{
		}

		public override void WriteFieldStop()
		{
			WriteByte((sbyte)TType.Stop);
		}

		public override void WriteListBegin(TList list)
		{
			WriteByte((sbyte)list.ElementType);
			WriteI32(list.Count);
		}

		public override void WriteListEnd()
		{
		}

		public override void WriteMapBegin(TMap map)
		{
			WriteByte((sbyte)map.KeyType);
			WriteByte((sbyte)map.ValueType);
			WriteI32(map.Count);
		}

		public override void WriteMapEnd()
		{
		}

		public override void WriteByte(sbyte b)
		{
			trans.Write(new byte[] { (byte)b }, 0, 1);
		}

		public override void WriteI16(short i16)
		{
			trans.Write(new byte[] { (byte)(i16 >> 8), (byte)i16 }, 0, 2);
		}

		public override void WriteI32(int i32)
		{
			trans.Write(new byte[] { (byte)(i32 >> 24), (byte)(i32 >> 16), (byte)(i32 >> 8), (byte)i32 }, 0, 4);
		}

		public override void WriteI64(long i64)
		{
			byte[] buf = new byte[8];
			for (int i = 0; i < 8; i++)
				buf[i] = (byte)(i64 >> (56 - 8 * i));
			trans.Write(buf, 0, 8);
		}

		public override void WriteString(string s)
		{
			// A null string goes out as an empty one, with length 0, in this stub. Thrift's own
			// WriteString passes it to Encoding.UTF8.GetBytes, which throws ArgumentNullException.
			byte[] bytes = Encoding.UTF8.GetBytes(s ?? string.Empty);
			WriteI32(bytes.Length);
			trans.Write(bytes, 0, bytes.Length);
		}
	}
}
