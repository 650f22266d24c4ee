using System;
using System.Xml.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Incidents
{
    // holds the assembly version
    internal class VersionInfo
    {
        // STATIC

        public static Version AssemblyVersion = new Version("9.2.5.634");
    }
}
