// Stand-in for the engine's UnityEngine.Assertions.Comparers namespace (value comparers of the
// assertion helpers). The game's code imports it without using any of its types yet; a namespace
// of a referenced assembly exists only through a type, so it holds the float comparer: two floats
// are equal when they differ by at most the error.
using System.Collections.Generic;

namespace UnityEngine.Assertions.Comparers
{
	public class FloatComparer : IEqualityComparer<float>
	{
		public const float kEpsilon = 0.00001f;

		private readonly float m_Error;

		public FloatComparer() : this(kEpsilon)
		{
		}

		public FloatComparer(float error)
		{
			m_Error = error;
		}

		public bool Equals(float a, float b)
		{
			return System.Math.Abs(a - b) <= m_Error;
		}

		public int GetHashCode(float obj)
		{
			return 0;
		}
	}
}
