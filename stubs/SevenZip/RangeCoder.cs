// Stand-in for the LZMA SDK's range decoder (SevenZip.Compression.RangeCoder.Decoder and BitDecoder).
using System;
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
	/// <summary>
	/// Only Init and Normalize exist in this stub; the SDK's decoder also decodes direct bits and
	/// releases and closes its stream.
	/// </summary>
	class Decoder
	{
		public const uint kTopValue = (1 << 24);
		public uint Range;
		public uint Code;
		public Stream Stream;

		public void Init(Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			for (int i = 0; i < 5; i++)
				Code = (Code << 8) | (byte)Stream.ReadByte();
		}

		public void Normalize()
		{
			while (Range < kTopValue)
			{
				Code = (Code << 8) | (byte)Stream.ReadByte();
				Range <<= 8;
			}
		}
	}

	struct BitDecoder
	{
		public const int kNumBitModelTotalBits = 11;
		public const uint kBitModelTotal = (1 << kNumBitModelTotalBits);
		const int kNumMoveBits = 5;

		uint Prob;

		public void Init()
		{
			Prob = kBitModelTotal >> 1;
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint newBound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
			if (rangeDecoder.Code < newBound)
			{
				rangeDecoder.Range = newBound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
				rangeDecoder.Normalize();
				return 0;
			}
			rangeDecoder.Range -= newBound;
			rangeDecoder.Code -= newBound;
			Prob -= Prob >> kNumMoveBits;
			rangeDecoder.Normalize();
			return 1;
		}
	}
}
