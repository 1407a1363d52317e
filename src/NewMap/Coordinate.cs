namespace NewMap
{
	/// <summary>
	/// The world map's name for a tile address; the same kingdom/column/row as the global
	/// Coordinate, and converts to and from it freely.
	/// </summary>
	public struct Coordinate
	{
		public long K;
		public long X;
		public long Y;

		public Coordinate(long k, long x, long y)
		{
			K = k;
			X = x;
			Y = y;
		}

		public static implicit operator Coordinate(global::Coordinate c)
		{
			return new Coordinate(c.K, c.X, c.Y);
		}

		public static implicit operator global::Coordinate(Coordinate c)
		{
			return new global::Coordinate(c.K, c.X, c.Y);
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}:{2}", K, X, Y);
		}
	}
}
