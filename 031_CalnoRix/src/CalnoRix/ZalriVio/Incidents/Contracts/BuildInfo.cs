/*
 * Exposes the product version as a static Version parsed from a four-part string.
 */
using System;

namespace CalnoRix.ZalriVio.Incidents.Contracts
{
    internal class BuildInfo
    {
        public BuildInfo()
        {
        }

        public static Version ProductVersion = new Version("8.6.5.427");
    }
}
