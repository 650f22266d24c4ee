using System;

namespace A
{
	internal static class DDN
	{
		/// <summary>
		/// DateTime ticks of January 1, 1753.
		/// </summary>
		public const long M = 552877920000000000L;

		/// <summary>
		/// DateTime ticks of December 31, 9999, 23:59:59.
		/// </summary>
		public const long N = 3155378975990000000L;
	}
}
