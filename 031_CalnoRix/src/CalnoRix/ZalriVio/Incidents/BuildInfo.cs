/*
 * Exposes one fixed four-part version through a shared static field.
 */
using System;

namespace CalnoRix.ZalriVio.Incidents
{
	internal class BuildInfo
	{
		public BuildInfo()
		{
		}

		public static Version AssemblyVersion = new Version("9.2.0.432");
	}
}
