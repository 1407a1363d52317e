/*
 * Decodes fixed-width symbols bit by bit, walking a binary tree of adaptive bit models with a
 * range decoder.
 */
using System;

namespace SevenZip.Compression.RangeCoder
{
	struct BitTreeDecoder
	{
		BitDecoder[] Models;
		int NumBitLevels;
		public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			// Holds 2^n models. Index 0 is unused, and nodes 1 to 2^n-1 form the tree.
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (UInt32 i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		public UInt32 Decode(Decoder rangeDecoder)
		{
			// Starts at root 1 and appends each decoded bit, so m ends in [2^n, 2^(n+1)). For n=3
			// and bits 1,0,1, m goes 1→3→6→13, and 13−8=5.
			UInt32 m = 1;
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			return m - ((UInt32)1 << NumBitLevels);
		}

		public UInt32 ReverseDecode(Decoder rangeDecoder)
		{
			// Walks the tree the same way, but the first bit decoded becomes the least
			// significant. For n=3 and bits 1,1,0 this gives 3, where Decode gives 6.
			UInt32 m = 1;  
			UInt32 symbol = 0;
            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                UInt32 bit = Models[m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                symbol |= (bit << bitIndex);
            }
			return symbol;
		}

		/// <summary>
		/// Same as ReverseDecode, but reads its tree from a shared array starting at startIndex.
		/// </summary>
		public static UInt32 ReverseDecode(BitDecoder[] Models, UInt32 startIndex,
				Decoder rangeDecoder, int NumBitLevels)
		{
			UInt32 m = 1;
			UInt32 symbol = 0;
            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                UInt32 bit = Models[startIndex + m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                symbol |= (bit << bitIndex);
            }
			return symbol;
		}
	}
}
