// Stand-in for the Thrift library's protocol layer (Thrift.Protocol): the message, struct, field,
// list and map headers a generated client writes, and the abstract writer over a transport.
using Thrift.Transport;

namespace Thrift.Protocol
{
	public enum TMessageType
	{
		Call = 1,
		Reply = 2,
		Exception = 3,
		Oneway = 4
	}

	public enum TType : byte
	{
		Stop = 0,
		Void = 1,
		Bool = 2,
		Byte = 3,
		Double = 4,
		I16 = 6,
		I32 = 8,
		I64 = 10,
		String = 11,
		Struct = 12,
		Map = 13,
		Set = 14,
		List = 15
	}

	public struct TMessage
	{
		public string Name;
		public TMessageType Type;
		public int SeqID;

		public TMessage(string name, TMessageType type, int seqid)
		{
			Name = name;
			Type = type;
			SeqID = seqid;
		}
	}

	public struct TStruct
	{
		public string Name;

		public TStruct(string name)
		{
			Name = name;
		}
	}

	public struct TField
	{
		public string Name;
		public TType Type;
		public short ID;

		public TField(string name, TType type, short id)
		{
			Name = name;
			Type = type;
			ID = id;
		}
	}

	public struct TList
	{
		public TType ElementType;
		public int Count;

		public TList(TType elementType, int count)
		{
			ElementType = elementType;
			Count = count;
		}
	}

	public struct TMap
	{
		public TType KeyType;
		public TType ValueType;
		public int Count;

		public TMap(TType keyType, TType valueType, int count)
		{
			KeyType = keyType;
			ValueType = valueType;
			Count = count;
		}
	}

	/// <summary>
	/// Unlike Thrift's TProtocol, this stub declares only the write side: it has no Read methods
	/// and no WriteBool, WriteDouble, WriteBinary or set headers, so a subclass here can only
	/// write.
	/// </summary>
	public abstract class TProtocol
	{
		protected TTransport trans;

		protected TProtocol(TTransport trans)
		{
			this.trans = trans;
		}

		public TTransport Transport
		{
			get { return trans; }
		}

		public abstract void WriteMessageBegin(TMessage message);
		public abstract void WriteMessageEnd();
		public abstract void WriteStructBegin(TStruct struc);
		public abstract void WriteStructEnd();
		public abstract void WriteFieldBegin(TField field);
		public abstract void WriteFieldEnd();
		public abstract void WriteFieldStop();
		public abstract void WriteListBegin(TList list);
		public abstract void WriteListEnd();
		public abstract void WriteMapBegin(TMap map);
		public abstract void WriteMapEnd();
		public abstract void WriteByte(sbyte b);
		public abstract void WriteI16(short i16);
		public abstract void WriteI32(int i32);
		public abstract void WriteI64(long i64);
		public abstract void WriteString(string s);
	}
}
