/*
 * Bit-flag options over uint that combine; for example Connect | Deploy = 9.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
	[Flags]
	public enum ErrorResolveOptions : uint
	{
		None = 0,
		Connect = 1,
		Upgrade = 2,
		DotNet = 4,
		Deploy = 8
	}
}
